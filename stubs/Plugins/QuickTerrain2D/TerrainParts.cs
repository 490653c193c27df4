// Stands in for the Quick Terrain 2D asset: its blocks, custom block sets, noise lists and item events.
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace QuickTerrain2D
{
    /// <summary>One generated piece of the track: its surface points, and the object of a custom block.</summary>
    public class Block
    {
        public readonly int index;
        public readonly Vector2[] points;
        public GameObject custom_object;

        public Block(int index, Vector2[] points)
        {
            this.index = index;
            this.points = points;
        }
    }

    /// <summary>A hand-made block (a bridge, say): its object and its width.</summary>
    [Serializable]
    public class CustomBlock
    {
        public GameObject prefab;
        public float width;
    }

    public class CustomBlockSet
    {
        private readonly List<CustomBlock> _items = new List<CustomBlock>();

        public void add_item(CustomBlock item)
        {
            _items.Add(item);
        }

        internal CustomBlock random_item()
        {
            return _items[Random.Range(0, _items.Count)];
        }
    }

    /// <summary>A slope plus waves of given amplitude and frequency.</summary>
    [Serializable]
    public class NoiseList
    {
        public float slope;
        public List<Noise> noises = new List<Noise>();

        [Serializable]
        public class Noise
        {
            public float amplitude;
            public float frequency;
        }

        internal float Sample(float x)
        {
            float height = 0f;
            foreach (var noise in noises)
            {
                height += noise.amplitude * (float)Math.Sin(noise.frequency * x);
            }
            return height;
        }
    }

    public class ItemGenerationData
    {
        public readonly int index;
        public readonly GameObject item;

        public ItemGenerationData(int index, GameObject item)
        {
            this.index = index;
            this.item = item;
        }
    }
}
