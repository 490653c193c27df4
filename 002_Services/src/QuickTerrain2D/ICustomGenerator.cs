/*
 * Declares a hook that starts generation on a non-null QuickTerrain, and a handler that receives
 * generated item data.
 */
using JetBrains.Annotations;

namespace QuickTerrain2D {
    public interface ICustomGenerator
    {
        void InitiateGeneration([NotNull] QuickTerrain quick_terrain);
    }
    
    public interface IItemGenerationHandler
    {
        void OnItemGenerated(ItemGenerationData e);
    }
}
