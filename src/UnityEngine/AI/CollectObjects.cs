/*
 * Defines a three-value enum, numbered 0 to 2, in UnityEngine.AI.
 */
namespace UnityEngine.AI
{
    public enum CollectObjects
    {
        All = 0,
        Volume = 1,
        Children = 2,
    }
}
