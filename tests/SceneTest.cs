/*
 * Gives the xUnit test classes a base that resets the engine's global state before each test, and
 * helpers that spawn managers and physics bodies. The constructor rewrites static state: the
 * scene, PlayerPrefs, the manager singletons and console output. So the tests in this assembly run
 * one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty scene, a new save folder and empty PlayerPrefs, with no managers, and reads
// what the scripts log.
public abstract class SceneTest
{
    protected StringWriter log = new StringWriter();

    protected SceneTest()
    {
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        // A random folder under the temp path keeps files saved by one test from being read by the
        // next.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        GeneralManager.Instance = null;
        GameManager.Instance = null;
        SoundManager.Instance = null;
        GPManager.Instance = null;
        MainosManager.Instance = null;
        // Portrait is the default that orientation tests start from and switch back to.
        Screen.SetResolution(1080, 1920, true);
        // Script output goes into log so that tests can assert on it.
        Console.SetOut(log);
    }

    protected GeneralManager StartGeneralManager()
    {
        GeneralManager general = Engine.Spawn<GeneralManager>("GeneralManager");
        // One 0.1 s frame runs before returning, so the manager has passed through a frame before
        // the caller uses it.
        Engine.Frame(0.1f);
        return general;
    }

    protected GameObject[] SpawnGameManager(float bombRadius)
    {
        GameObject[] explosions = { new GameObject("Bomb explosion"), new GameObject("Bullet explosion") };
        Engine.Spawn<GameManager>("GameManager", g => { g.explosions = explosions; g.bombRadius = bombRadius; });
        return explosions;
    }

    /// <summary>
    /// The body sits on the z axis only, with a collider and a rigidbody so it can take part in
    /// physics.
    /// </summary>
    protected static GameObject Body(string tag, float z, int layer = 0)
    {
        GameObject body = new GameObject(tag);
        body.tag = tag;
        body.layer = layer;
        body.transform.position = new Vector3(0, 0, z);
        body.AddComponent<Collider>();
        body.AddComponent<Rigidbody>();
        return body;
    }
}
