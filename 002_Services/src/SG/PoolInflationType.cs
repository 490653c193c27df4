/*
 * Names the two ways a pool can grow: by an increment or by doubling.
 */
namespace SG
{
    public enum PoolInflationType
    {
        INCREMENT,
        DOUBLE
    }
}
