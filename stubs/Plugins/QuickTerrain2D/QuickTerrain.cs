// Stands in for the Quick Terrain 2D asset: a procedural 2D track of blocks, generated one index at a time ahead of a target.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuickTerrain2D
{
    /// <summary>
    /// Builds the track from Update: blocks are generated one after another until the end of the
    /// track passes target.x plus generate_ahead, or this object's own x when no target is set.
    /// Each block starts at the point where the previous one ended. Custom blocks queued by
    /// InsertRandomBlock are placed before the next generated block. Each item is set above the
    /// middle point of every block whose index is a positive multiple of its every_blocks.
    /// </summary>
    public class QuickTerrain : MonoBehaviour
    {
        public float block_size = 10f;
        public int segments = 20;
        /// <summary>Noise layers summed into the surface; a custom generator replaces them by index.</summary>
        public List<NoiseList> noise_layers = new List<NoiseList> { new NoiseList(), new NoiseList() };
        public ItemPlacement[] items = new ItemPlacement[0];
        public Transform target;
        public float generate_ahead = 50f;

        public event Action<int> on_generation;
        public event Action<Block> on_generation_over;
        public event Action<ItemGenerationData> on_item_generated;

        private readonly Queue<CustomBlock> _insertedBlocks = new Queue<CustomBlock>();
        private int _nextIndex;
        private Vector2 _end;

        [Serializable]
        public class ItemPlacement
        {
            public GameObject prefab;
            public int every_blocks = 1;
            public float height = 1f;
        }

        private void Start()
        {
            _end = transform.position;
            // A custom generator on this object sets its rules up before the first block.
            var generator = GetComponent<ICustomGenerator>();
            if (generator != null)
            {
                generator.InitiateGeneration(this);
            }
        }

        private void Update()
        {
            float reach = (target != null ? target.position.x : transform.position.x) + generate_ahead;
            while (_end.x < reach)
            {
                GenerateBlock(_nextIndex++);
            }
        }

        /// <summary>The next block of the set goes in before the next generated block.</summary>
        public void InsertRandomBlock(CustomBlockSet blockSet)
        {
            _insertedBlocks.Enqueue(blockSet.random_item());
        }

        public void ReplaceNoiseSlope(float slope, int index)
        {
            noise_layers[index].slope = slope;
        }

        public void ReplaceNoise(NoiseList noise, int index)
        {
            noise_layers[index] = noise;
        }

        private void GenerateBlock(int index)
        {
            on_generation?.Invoke(index);
            while (_insertedBlocks.Count > 0)
            {
                AddCustomBlock(index, _insertedBlocks.Dequeue());
            }
            // block_size wide, in segments equal steps; it starts where the last block ended.
            var start = _end;
            var points = new Vector2[segments + 1];
            for (int i = 0; i <= segments; i++)
            {
                float x = start.x + block_size * i / segments;
                float y = start.y;
                foreach (var layer in noise_layers)
                {
                    y += layer.slope * (x - start.x) + layer.Sample(x) - layer.Sample(start.x);
                }
                points[i] = new Vector2(x, y);
            }
            var block = new Block(index, points);
            _end = points[segments];
            PlaceItems(block);
            on_generation_over?.Invoke(block);
        }

        private void AddCustomBlock(int index, CustomBlock custom)
        {
            var block = new Block(index, new[] { _end, new Vector2(_end.x + custom.width, _end.y) });
            block.custom_object = Instantiate(custom.prefab, transform);
            block.custom_object.transform.position = _end;
            _end = block.points[1];
            on_generation_over?.Invoke(block);
        }

        private void PlaceItems(Block block)
        {
            foreach (var placement in items)
            {
                if (block.index <= 0 || block.index % placement.every_blocks != 0)
                {
                    continue;
                }
                var spot = block.points[block.points.Length / 2];
                var item = Instantiate(placement.prefab, transform);
                item.name = placement.prefab.name;
                item.transform.position = new Vector3(spot.x, spot.y + placement.height, 0f);
                on_item_generated?.Invoke(new ItemGenerationData(block.index, item));
            }
        }
    }
}
