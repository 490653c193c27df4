using UnityEngine;

using QuickTerrain2D;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// Drives QuickTerrain's procedural generation: runs of normal blocks of random total width, each
/// run followed by a bridge block, with slope ramping up by distance.
/// </summary>
public class CustomTerrainGenerationRule : MonoBehaviour, ICustomGenerator
{
    /// <summary>
    /// Never assigned here, so the seed only varies by block index.
    /// </summary>
    private readonly int randomGenerationSeed;
    
    public CustomBlock[] bridgeBlocks;
    private CustomBlockSet bridgeBlockSet;

    public float minSegmentWidth;
    public float maxSegmentWidth;
    public float firstSegmentWidth;
    
    public float blockSize;
    public float blockResolution;
    public float minBlockSize;
    
    public float targetSlopeValue;
    public float targetSlopeDistance;

    public List<NoiseSample> noiseSamples;
    private int noiseIndex;
    
    [Serializable]
    public class NoiseSample
    {
        public NoiseList noise;
        public float placementDistance;
    }
    
    private float nextSegmentWidth;
    private float currentDistance;
    private int currentIndexReached;
    
    private QuickTerrain quick_terrain;

    // Use this function to set up the initial parameters and register it to the necessary quick terrain events. This function gets called from quick terrain when
    // the procedural generation is enabled
    public void InitiateGeneration(QuickTerrain _quick_terrain)
    {
        quick_terrain = _quick_terrain;
        quick_terrain.block_size = blockSize;
        // Segment count scales with width so every block keeps the same density, e.g. size 10 at
        // resolution 2 gives 20 segments.
        quick_terrain.segments = Mathf.RoundToInt(blockResolution * blockSize);
        nextSegmentWidth = firstSegmentWidth;
        currentIndexReached = 0;
        quick_terrain.on_generation += MyPreGenerationHandler;
        quick_terrain.on_generation_over += MyPostGenerationHandler;
        quick_terrain.on_item_generated += MyItemGenerationHandler;
        
        bridgeBlockSet = new CustomBlockSet();
        foreach (var bridgeBlock in bridgeBlocks)
        {
            bridgeBlockSet.add_item(bridgeBlock);
        }
    }

    // Use this function to set up any details that need to be modified before the generation takes place.
    private void MyPreGenerationHandler(int index)
    {
        // Only strictly increasing indices are processed, so a repeated or earlier index leaves
        // width, distance and noise untouched.
        if (index > currentIndexReached)
        {
            currentIndexReached = index;
        }
        else
        {
            Debug.LogWarning("SKIPPED BRIDGE BLOCK RULE: Skipped because index is bellow our reached index " + currentIndexReached + " index: " + index);
            return;
        }
        
        
        // Index 1 starts a new track, so per-track counters restart. The first run takes
        // firstSegmentWidth; 0 rolls a new run below.
        if (index == 1)
        {
            // reset some variables when a new track is being generated
            currentDistance = blockSize;
            nextSegmentWidth = firstSegmentWidth;
            noiseIndex = 0;
        }

        // Negative indices still advance currentIndexReached above but never shape a block.
        if (index < 0) return;

        // std terrain block width and resolution settings
        quick_terrain.block_size = blockSize;
        quick_terrain.segments = Mathf.RoundToInt(blockSize * blockResolution);

        
        // Zero means the previous run is finished: pick a new run width and insert a bridge,
        // except on the first block.
        if (nextSegmentWidth == 0)
        {
            // set seed for generation
            Random.InitState(randomGenerationSeed + index);
            
            // calculate next bridge length
            nextSegmentWidth = Random.Range(minSegmentWidth, maxSegmentWidth);
            
            // add bridge blocks
            if(index > 1)
                quick_terrain.InsertRandomBlock(bridgeBlockSet);
            
            // update terrain slope for the next block
            // lerp slope between distance values
            var sampleSlope = targetSlopeValue * Mathf.Clamp01(currentDistance / targetSlopeDistance);
            // Slope grows linearly with distance and caps at targetSlopeValue, e.g. target 0.5
            // over 1000 at distance 400 gives 0.2.
            quick_terrain.ReplaceNoiseSlope(sampleSlope, 1);
            
        }
        else if (nextSegmentWidth - quick_terrain.block_size < 0)
        {
            // if the remaining bridge length < block length, adjust block size to match the bridging length
            quick_terrain.block_size = Mathf.Clamp(Mathf.RoundToInt(nextSegmentWidth), minBlockSize, blockSize);
            // Runs when less than a full block remains. The final block is shrunk to the
            // remainder, rounded and clamped to the range minBlockSize to blockSize, e.g. 6.4 left
            // with block 10 gives 6.
            quick_terrain.segments = Mathf.RoundToInt(quick_terrain.block_size * blockResolution);
            
            nextSegmentWidth = 0;
            
            // Distance advances by the shrunk block's width.
            currentDistance += quick_terrain.block_size;
            
            // update terrain slope for the next block
            // lerp slope between distance values
            var sampleSlope = targetSlopeValue * Mathf.Clamp01(currentDistance / targetSlopeDistance);
            quick_terrain.ReplaceNoiseSlope(sampleSlope, 1);
        }
        else
        {
            // If it is a normal block decrease the remaining bridge length
            nextSegmentWidth = nextSegmentWidth - quick_terrain.block_size;

            currentDistance += quick_terrain.block_size;
            
            // update terrain slope for the next block
            // lerp slope between distance values
            var sampleSlope = targetSlopeValue * Mathf.Clamp01(currentDistance / targetSlopeDistance);
            quick_terrain.ReplaceNoiseSlope(sampleSlope, 1);
        }

        // update noise (slope, amplitude, frequency) based on distance
        if (noiseIndex != noiseSamples.Count && currentDistance >= noiseSamples[noiseIndex].placementDistance)
        {
            // At most one noise sample is applied per block, in list order, once its
            // placementDistance is reached. The stored sample's slope is overwritten before use.
            noiseSamples[noiseIndex].noise.slope = targetSlopeValue * Mathf.Clamp01(currentDistance / targetSlopeDistance);
            quick_terrain.ReplaceNoise(noiseSamples[noiseIndex].noise, 1);
            noiseIndex++;
        }
    }

    private void MyPostGenerationHandler(Block block)
    {
    }
    
    private void MyItemGenerationHandler(ItemGenerationData item_generation_data)
    {

        // Index -1 marks an item outside a real block, so it is removed at once rather than at
        // frame end.
        if (item_generation_data.index == -1)
        {
            item_generation_data.item.SetActive(false);
            DestroyImmediate(item_generation_data.item);
            return;
        }

        // Items are matched by their exact object name.
        if (item_generation_data.item.name.Equals("Coin Bag"))
        {
            float lastCoinBagDistance = 0;
            if (GamePreferences.Instance != null && GameStateManager.Instance != null)
            {
                lastCoinBagDistance = GamePreferences.Instance.GetCoinBagCollected(GameStateManager.Instance.SelectedLevel);
            }
            
            // Coin bags positioned before the distance already collected on this level are dropped
            // so they are not collected twice.
            if (currentDistance < lastCoinBagDistance)
            {
                print("Distance reached: " + currentDistance + " last coin bag collected distance: " + lastCoinBagDistance + " REMOVING IT NOW");
                Destroy(item_generation_data.item);
            }
            else
            {
                print("Distance reached: " + currentDistance + " last coin bag collected distance: " + lastCoinBagDistance);
            }
        }
    }
}
