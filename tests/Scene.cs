using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh world for each test; the scripts' statics that a scene load would not reset are put back.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.Reset();
        Host.quiet = true;
        Finish.finished = false;
        Finish.isRun = false;
        Massive.isPlaying = false;
        Massive.detailCount = 0;
        Timer.time = 0;
        Level_manager.levels.Clear();
        CreateLevel.levelCount = 0;
    }

    /// <summary>A level scene with its camera intro played out, ready for building.</summary>
    protected static LevelScene ReadyLevel(int n = 2, int m = 3, int parts = 3)
    {
        LevelScene level = LevelScene.Build(n, m, parts);
        Host.Frame();
        for (int i = 0; i < 1000 && !level.panel.activeSelf; i++) Host.Frame();
        Host.Frame();
        return level;
    }

    /// <summary>An inactive object: its components wake when it is switched on, with their fields set.</summary>
    protected static GameObject Off(string name, Transform parent = null, params System.Type[] components)
    {
        GameObject go = Obj(name, parent);
        go.SetActive(false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    protected static GameObject Obj(string name, Transform parent = null, params System.Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }
}
