// Stand-in for Ferr2D's Ferr2DT_PathTerrain, Ferr2D_Path and Ferr2D_LoopMode: a terrain component holding its path's raw vertices.
using System.Collections.Generic;
using UnityEngine;

public enum Ferr2D_LoopMode { PauseAtEnd = 0, Loop = 1 }

public class Ferr2D_Path : MonoBehaviour
{
    public List<Vector2> pathVerts = new List<Vector2>();

    public List<Vector2> GetVertsRaw()
    {
        return new List<Vector2>(pathVerts);
    }
}

public class Ferr2DT_PathTerrain : MonoBehaviour
{
    Ferr2D_Path _path;

    public Ferr2D_Path Path
    {
        get
        {
            if (_path == null)
                _path = GetComponent<Ferr2D_Path>();
            return _path;
        }
    }
}
