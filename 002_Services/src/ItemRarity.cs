/*
 * Item rarity tiers numbered 0 to 5, with DEFAULT as the default.
 */
using UnityEngine;

public enum ItemRarity
{
    DEFAULT,
    COMMON,
    RARE,
    LEGENDARY,
    PREMIUM,
    ACHIEVEMENTS
}
