/*
 * Base level data shared by all levels; LoadChunkInfo returns null unless a subclass overrides it.
 */
using UnityEngine;
public class BaseLevel
{
    public bool isScripted;
    public bool looped;
    public ObjectiveEnum objectiveType;
    public int objectiveValue;

    public virtual ChunkInfo[] LoadChunkInfo(int pLevel)
    {
        return null;
    }

}
