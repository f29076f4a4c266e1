/*
 * Asset holding checkpoint thumbnail sprites and a shared ring sprite.
 */
using UnityEngine;

public class CheckpointThumbnails : ScriptableObject {
    public Sprite[] checkpointThumbnails;
    public Sprite ringGraphics;
}
