// The start: builds in code the scene that the scripts expect, runs Unity's player loop on the stand-in, and
// plays one round the way the game's other scripts call GeneralManager.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game's scripts by hand in a single run and prints what they report at each stage.
/// </summary>
class Program
{
    static void Main()
    {
        // The screen size is set before any object spawns, so every Awake and Start runs with this
        // portrait size.
        Screen.SetResolution(1080, 1920, true);
        // Spawn runs Awake and OnEnable as it switches the object on. Start waits for the first
        // Engine.Frame.
        GeneralManager general = Engine.Spawn<GeneralManager>("GeneralManager");
        Engine.Spawn<GameManager>("GameManager", g => g.explosions = new[] { new GameObject("Bomb explosion"), new GameObject("Bullet explosion") });
        Engine.Spawn<SoundManager>("SoundManager", s => s.sfxVolume = 0.5f);
        Engine.Spawn<GPManager>("GPManager");
        // The counter starts at 3, so the count printed after the round shows whether unlocking
        // rewound it.
        MainosManager ads = Engine.Spawn<MainosManager>("MainosManager", m => m.gamesSinceAd = 3);

        // Each of gplay, vfx and sfx is on for at most one button, and Music has none of them set.
        ButtonAlpha[] buttons = { Button("Google Play", true, false, false), Button("Video", false, true, false), Button("Effects", false, false, true), Button("Music", false, false, false) };
        // The object already has a plain Transform, so this RectTransform is a second component.
        // Here myTransform and transform are different objects.
        BustedScale title = Engine.Spawn<BustedScale>("Title", t => t.myTransform = t.gameObject.AddComponent<RectTransform>());

        // Everything sits on layer 0 along z. The tree is Untagged, so Bomb's Enemy filter can
        // push it but never switches it off.
        GameObject[] cars = { Car("Car A", 40, "Enemy"), Car("Bomb car", 45, "Enemy"), Car("Car C", 54, "Enemy"), Car("Car D", 90, "Enemy"), Car("Tree", 25, "Untagged") };
        cars[1].AddComponent<BombOnDisable>();
        // Unlike the tests, lifespan and killMask are left at BulletRB's own values.
        Engine.Spawn<BulletRB>("Bullet", b => b.rb = b.gameObject.AddComponent<Rigidbody>());

        // The first frame sends Start to every active behaviour before any Update runs.
        Engine.Frame(0.1f);
        Console.WriteLine("Progress at start: " + general.GamesPlayedTotal() + " games, " + general.unlockedCount() + " of " + general.getTotalCarCount() + " cars unlocked");
        Console.WriteLine("Buttons' alpha: " + string.Join(", ", buttons.Select(b => b.gameObject.name + " " + b.myImage.color.a)));

        // Thirty-five more frames of 0.1 s bring game time to 3.6 s. Every Invoke delayed by no
        // more than that gets its chance to run.
        for (int frame = 0; frame < 35; frame++)
        {
            Engine.Frame(0.1f);
        }
        Console.WriteLine("Bullet and bomb switched off: " + string.Join(", ", cars.Where(c => !c.activeSelf).Select(c => c.name)));
        Console.WriteLine("Tree pushed to velocity " + cars[4].GetComponent<Rigidbody>().velocity);

        general.selectCar("先驱者");
        general.ResetRecorder();
        // Each call records one sample at z = frame × 40, so z runs 0, 40, … 1160 and sample 10
        // lies at z 400.
        for (int frame = 0; frame < 30; frame++)
        {
            Engine.Frame(0.1f);
            general.Recorder(new Vector3(0, 0, frame * 40), Quaternion.identity);
        }
        general.SaveRecord();
        Console.WriteLine("Ghost: " + general.getSavedRecordFrameCount() + " frames, frame 10 at " + general.getSavedRecord(10).position);

        // The same values go to UpdateCarSpecs and UnlockQuery. Each is above the 20, 150, 1000
        // and 10 at which GeneralManagerTests sees four more cars unlock.
        general.UpdateCarSpecs(25f, 160, 1200f, 12, true);
        general.UpdateMileage(1200);
        general.UnlockQuery(25f, 160, 1200f, 12, true);
        Console.WriteLine("After the round: " + general.GamesPlayedTotal() + " games, " + general.TimePlayedTotal() + " s played, best " + general.TimeRecord("先驱者") + " s, " + general.unlockedCount() + " cars unlocked, ad counter " + ads.gamesSinceAd);
        Console.WriteLine(general.getCurrentCarSpecs());

        // Two steps forward from index 0 show cars 1 and 2. In the tests, car 2 is 柩车, which is
        // still locked after those unlocks.
        for (int step = 0; step < 2; step++)
        {
            general.browseCars(1);
            Console.WriteLine("Browsed to " + general.getCurrentCarName() + (general.isCurrentUnlocked() ? "" : " (locked)") + ":\n" + general.getCurrentCarSpecs());
        }
        // The tests show that a locked current car falls back to index 0 here.
        general.CheckCurrentCarUnlockStatus();
        Console.WriteLine("Chosen car: " + general.getCurrentCarName());

        // The height is 3000 − width, giving 1920x1080 landscape and then 1080x1920 portrait. A
        // frame runs before each print, as the tests do before reading the camera sizes.
        foreach (int width in new[] { 1920, 1080 })
        {
            Screen.SetResolution(width, 3000 - width, true);
            Engine.Frame(0.1f);
            Console.WriteLine("Screen " + Screen.width + "x" + Screen.height + ": portrait " + general.isPortrait() + ", ortho " + general.currentOrtho() + ", title scale " + title.myTransform.localScale);
        }

        // Every component on the object receives OnApplicationFocus(false). GameManager exists and
        // frames have run, which is when the tests see the time scale drop to 0.
        general.gameObject.SendMessage("OnApplicationFocus", false);
        Console.WriteLine("Focus lost: time scale " + Time.timeScale);
    }

    /// <summary>
    /// The flags and the Image are filled in while the object is off, so ButtonAlpha's Awake,
    /// OnEnable and Start already see them.
    /// </summary>
    static ButtonAlpha Button(string name, bool gplay, bool vfx, bool sfx)
    {
        return Engine.Spawn<ButtonAlpha>(name, b =>
        {
            b.gplay = gplay;
            b.vfx = vfx;
            b.sfx = sfx;
            b.myImage = b.gameObject.AddComponent<Image>();
        });
    }

    /// <summary>
    /// The car is built active rather than spawned, so each component wakes as it is added.
    /// OverlapSphere needs the Collider to find the car, and ExplosionForce needs the Rigidbody to
    /// push it.
    /// </summary>
    static GameObject Car(string name, float z, string tag)
    {
        GameObject car = new GameObject(name);
        car.tag = tag;
        car.transform.position = new Vector3(0, 0, z);
        car.AddComponent<Collider>();
        car.AddComponent<Rigidbody>();
        return car;
    }
}
