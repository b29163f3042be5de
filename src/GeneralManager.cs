/*
 * Persistent singleton that owns the per-car progress table, keyed by car name, plus the selected
 * car index. Start loads them from a binary file, repairs the table against the built-in car list
 * and saves to both the file and PlayerPrefs. End-of-round stats come in through UpdateCarSpecs
 * and UnlockQuery, which count the cars that meet record thresholds in order to unlock others and
 * report achievements. Every frame it also tracks screen orientation and scales camera sizes by
 * the aspect ratio in portrait. It keeps a list of recorded car poses that can be snapshotted and
 * replayed frame by frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using DG.Tweening;

public class GeneralManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; later copies destroy themselves, so other scripts reach the
    /// surviving one through this.
    /// </summary>
    public static GeneralManager Instance = null;

    /// <summary>
    /// Keyed by car name. Each CarData carries its own index, and currentVehicleIndex is matched
    /// against that index, not against dictionary order.
    /// </summary>
    public Dictionary<string, CarData> cars;
    /// <summary>
    /// Holds the selected car's CarData.index; persisted as SaveData.index.
    /// </summary>
    int currentVehicleIndex;

    bool portraitMode;
    /// <summary>
    /// When set, Awake wipes every PlayerPrefs key and the save file, and Start then rebuilds the
    /// defaults.
    /// </summary>
    public bool deleteSavedata = false;
    bool restarting = false;
    bool lockedWasClicked = false;
    /// <summary>
    /// Real time after which Update clears lockedWasClicked.
    /// </summary>
    float clickEndTime;

    /// <summary>
    /// Poses appended by Recorder during the current run; SaveRecord copies them into
    /// savedRecordData for playback.
    /// </summary>
    public List<CarRecordData> recordData = new List<CarRecordData>();
    public List<CarRecordData> savedRecordData = new List<CarRecordData>();

    /// <summary>
    /// Current camera sizes. PortraitMode multiplies the orig values by aspectRatio, and
    /// LandscapeMode restores them.
    /// </summary>
    float perspective = 23.625f;
    float origPerspective = 23.625f;
    float ortho = 22;
    public float origOrtho = 22;
    /// <summary>
    /// Start sets this to the long side over the short side, so it is at least 1; e.g. 1920x1080
    /// gives 1.778.
    /// </summary>
    float aspectRatio = 1.778f;

    /// <summary>
    /// Last frame requested from getSavedRecord; ResetRecorder sets it back to -1.
    /// </summary>
    public int frameindex = -1;

    public void Awake()
	{

		// The first instance keeps itself; a duplicate destroys its GameObject and returns before
		// DontDestroyOnLoad or the save wipe.
		if (Instance == null)
			Instance = this;
		else if (Instance != this)
		{
            Debug.Log("<color=#ff8800>Removing extra GM</color>");
			Destroy(gameObject);
			return;
		}

        DontDestroyOnLoad(gameObject);
        
        // DeleteAll also removes the MySaves copy and Delete removes the file, so Start's Load
        // finds nothing and creates and saves the defaults.
        if(deleteSavedata == true)
        {
            PlayerPrefs.DeleteAll();
            Delete();
        }
	}

	void Start()
	{
		// Load must come first: UpdateCarDataDictionary returns early when cars is null, and it
		// adds any built-in car the loaded save lacks before saving again.
		Load();
		UpdateCarDataDictionary();

        float w = Screen.width;
        float h = Screen.height;

        // Divides the long side by the short side in either orientation, so portrait and landscape
        // share one ratio.
        if(h > w)
        {
            this.aspectRatio = h / w;
        }
        else
        {
            this.aspectRatio = w / h;
        }

        // Starts with portrait sizing; ScreenOrientation in the first Update switches to landscape
        // if the screen is wider than tall.
        this.PortraitMode();
    }

    /// <summary>
    /// Replaces the list instead of clearing it, so savedRecordData from an earlier SaveRecord is
    /// left alone.
    /// </summary>
    public void ResetRecorder()
    {
        recordData = new List<CarRecordData>();
        frameindex = -1;
    }

    public void Recorder(Vector3 p, Quaternion r)
    {
        // One pose per call; a pose's position in the list is the frame number getSavedRecord uses
        // later.
        recordData.Add(new CarRecordData(p, r));
    }

    public void SaveRecord()
    {
        // A separate list, so later Recorder calls do not extend the saved playback.
        this.savedRecordData = new List<CarRecordData>(this.recordData);
    }

    public int getSavedRecordFrameCount()
    {
        // Returns 0 for both a null list and an empty one.
        if (this.savedRecordData != null)
        {
            if(this.savedRecordData.Count > 0)
            {
                return this.savedRecordData.Count;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the requested frame. A request past the end gets the last frame, e.g. frame 70 of 50
    /// returns frame 49. An empty list gets a pose at (0, -999, 0). Records the request in
    /// frameindex either way.
    /// </summary>
    public CarRecordData getSavedRecord(int frame)
    {
        this.frameindex = frame;
        if (frameindex < this.savedRecordData.Count)
        {
            return this.savedRecordData[frameindex];
        }
        else
        {
            if (this.savedRecordData != null)
            {
                if (this.savedRecordData.Count > 0)
                {
                    return this.savedRecordData[this.savedRecordData.Count - 1];
                }
            }
        }

        return new CarRecordData(-Vector3.up * 999, Quaternion.identity);
    }

    void Update()
	{
        // Orientation is checked again every frame, so rotating the device switches camera sizes
        // without any event.
        ScreenOrientation();

        // ClickLocked sets this flag for 0.1 s of real time, which Time.timeScale does not affect.
        if(lockedWasClicked == true)
        {
            if(Time.realtimeSinceStartup > clickEndTime)
            {
                lockedWasClicked = false;
            }
        }
	}

    /// <summary>
    /// Arrow keys force landscape or portrait sizing; P unlocks every car through Unlock.
    /// </summary>
    void Developer()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            LandscapeMode();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            PortraitMode();
        }


        if (Input.GetKeyDown(KeyCode.P))
        {
            foreach (string key in cars.Keys)
            {
                // Passes myName, which matches the key for every car built by
                // CreateCarDataDictionary.
                Unlock(cars[key].myName);
            }
        }
    }

    /// <summary>
    /// A plain flag; RestartInProgress reads it back.
    /// </summary>
    public void DoRestart(bool status)
    {
        restarting = status;
    }
    public bool RestartInProgress()
    {
        return restarting;
    }

    void ScreenOrientation()
    {
        // A square screen counts as portrait.
        if (Screen.width > Screen.height)
        {
            LandscapeMode();
        }
        else
        {
            PortraitMode();
        }
    }

    void LandscapeMode()
    {
        portraitMode = false;
        ortho = origOrtho;
        perspective = origPerspective;
    }

    void PortraitMode()
    {
        this.portraitMode = true;
        // Enlarges both sizes by the screen ratio: at 1.778, ortho becomes 22 × 1.778 ≈ 39.1 and
        // perspective 23.625 × 1.778 ≈ 42.0.
        this.ortho = this.origOrtho * this.aspectRatio;
        this.perspective = this.origPerspective * this.aspectRatio;
    }

    public bool isPortrait()
    {
        return this.portraitMode;
    }

    public float getAspectRatio()
    {
        return this.aspectRatio;
    }

    public float currentOrtho()
    {
        return this.ortho;
    }

    public float currentPerspective()
    {
        return this.perspective;
    }
			
	/// <summary>
	/// Updates only the selected car. A null table or a current name that is not a key is skipped
	/// silently.
	/// </summary>
	public void UpdateCarSpecs(float timeScore, int crashCount, float traveledDistance, int itemsThisRound, bool specialFound)
	{
		string tmpCar = getCurrentCarName();
		if (cars != null && cars.ContainsKey(tmpCar))
		{
			cars[tmpCar].UpdateData(timeScore, crashCount, traveledDistance, itemsThisRound, specialFound);
		}
	}

    /// <summary>
    /// Most rules count qualifying cars across the whole table, not only this round's car, and they
    /// read records already stored there. This round's time and distance count only if
    /// UpdateCarSpecs has stored them first. E.g. CarCountTimeRecord(30) &gt;= 2 needs two
    /// different cars with a time record of at least 30.
    /// </summary>
    public void UnlockQuery(float timeScore, int crashCount, float traveledDistance, int itemsThisRound, bool specialFound)
	{
		MyDebug.Log("<color=#FFFFFFFF>Check unlocks for</color> carID: " + currentVehicleIndex + ", timeScore: " + timeScore + " crashCount: " + crashCount + ", traveledDistance: " + traveledDistance);

        if (CarCountTimeRecord(20) >= 1) Unlock("肌肉");//20
		if (CarCountTimeRecord(30) >= 2) Unlock("柩车");//30
		if (CarCountDistRecord(1000) >= 1) Unlock("巴士");//1000
		if (CarCountTimeRecord(90) >= 1) Unlock("黄包车");//90
		// Needs this one key's own time record to reach 45, unlike the counting rules around it.
		if (TimeRecord("柩车") >= 45) Unlock("大轿车");//45
		// These two use the raw round values passed in, so a single round has to reach them.
		if (crashCount >= 150) Unlock("振作");//150
		if (itemsThisRound >= 10) Unlock("拾取");//10
		if (CarCountTimeRecord(45) >= 5) Unlock("双座四轮轿式马车");//45
		// Games are summed over every car, so play on any car counts toward 1000.
		if (GamesPlayedTotal() >= 1000) Unlock("野兽");//1000
		if (CarCountTimeRecord(60) >= 10) Unlock("特大型");//60
		if (CarCountDistRecord(2000) >= 1) Unlock("卡车");//2000

        // At 10 or more unlocked cars only the 10-car achievement is reported; the 5-car one is
        // reported at 5 to 9.
        if (unlockedCount() >= 10) {
            GameManager.Instance.ReportAchievement("ACHIEVEMENT_10_CARS_ID");
        } else if (unlockedCount() >= 5) {
            GameManager.Instance.ReportAchievement("ACHIEVEMENT_5_CARS_ID");
        }
	}

	/// <summary>
	/// Sum of itemsPicked over every car; 0 when the table is null.
	/// </summary>
	int TotalItemsPicked()
	{
		int amount = 0;

		if(cars != null)
		{
			foreach (string key in cars.Keys)
			{
				amount += cars[key].itemsPicked;
			}
		}

		return amount;
	}

	/// <summary>
	/// Number of cars whose itemsPicked is at least rajaArvo.
	/// </summary>
	int CarPickedItemsRecord(int rajaArvo)
	{
		int amount = 0;

		if (cars != null)
		{
			foreach (string key in cars.Keys)
			{
				if (cars[key].itemsPicked >= rajaArvo)
				{
					amount++;
				}
			}
		}

		return amount;
	}

	/// <summary>
	/// Number of cars whose odometer is at least rajaArvo.
	/// </summary>
	int CarOdometerRecord(int rajaArvo)
	{
        int amount = 0;

		if (cars != null)
		{
			foreach (string key in cars.Keys)
			{
				if (cars[key].odometer >= rajaArvo)
				{
					amount++;
				}
			}
		}

		return amount;
	}

	/// <summary>
	/// Like the other counters: the number of cars whose value is at least rajaArvo, or 0 for a
	/// null table. E.g. records 25, 31 and 40 with rajaArvo 30 give 2.
	/// </summary>
	int CarCountTimeRecord(float rajaArvo)
	{
        int amount = 0;

		if (cars != null)
		{
			foreach (string key in cars.Keys)
			{
				if (cars[key].timeRecord >= rajaArvo)
				{
					amount++;
				}
			}
		}

		return amount;
	}

	/// <summary>
	/// Counts against distanceRecord; used by the 1000 and 2000 distance rules.
	/// </summary>
	int CarCountDistRecord(float rajaArvo)
	{
        int amount = 0;

		if (cars != null)
		{
			foreach (string key in cars.Keys)
			{
				if (cars[key].distanceRecord >= rajaArvo)
				{
					amount++;
				}
			}
		}

		return amount;
	}

	/// <summary>
	/// Number of cars whose specialsFound is at least rajaArvo.
	/// </summary>
	int CarCountSpecial(int rajaArvo)
	{
        int amount = 0;

		if (cars != null)
		{
			foreach (string key in cars.Keys)
			{
				if (cars[key].specialsFound >= rajaArvo)
				{
					amount++;
				}
			}
		}

		return amount;
	}

    /// <summary>
    /// Returns 0 for a null table.
    /// </summary>
    public int GamesPlayedTotal()
    {
        int total = 0;
        if (cars != null)
        {
            foreach (string key in cars.Keys)
            {
                total += cars[key].games;
            }
        }
        return total;
    }

    /// <summary>
    /// Returns 0 for a null table or an unknown name, so an unknown car never passes a positive
    /// threshold.
    /// </summary>
    public float TimeRecord(string wCar)
    {
        float timeRecord = 0f;

        if (cars != null)
        {
            if (cars.ContainsKey(wCar))
            {
                timeRecord = cars[wCar].timeRecord;
            }
        }

        return timeRecord;
    }

    /// <summary>
    /// Total of totalTime over every car.
    /// </summary>
    public float TimePlayedTotal()
    {
        float totalTime = 0;
        if (cars != null)
        {
            foreach (string key in cars.Keys)
            {
                totalTime += cars[key].totalTime;
            }
        }
        return totalTime;
    }

    /// <summary>
    /// Total of odometer over every car.
    /// </summary>
    float TotalOdometer()
    {
        float total = 0;
        if (cars != null)
        {
            foreach (string key in cars.Keys)
            {
                total += cars[key].odometer;
            }
        }
        return total;
    }

    /// <summary>
    /// Matches on myName; if no car matches, the selection stays as it was. Unlike browseCars, it
    /// neither checks the lock nor saves.
    /// </summary>
    public void selectCar(string selection)
	{
		foreach (string key in cars.Keys)
		{
			if (cars[key].myName == selection)
			{
				this.currentVehicleIndex = cars[key].index;
			}
		}
	}

    /// <summary>
    /// Steps by suunta and wraps at both ends, relying on indices 0 to Count-1. With 19 cars, 18 +
    /// 1 goes to 0 and 0 - 1 goes to 18.
    /// </summary>
    public void browseCars(int suunta)
	{
		currentVehicleIndex = currentVehicleIndex + suunta;

		if(currentVehicleIndex >= cars.Count)
		{
			currentVehicleIndex = 0;
		}
		else if(currentVehicleIndex < 0)
		{
			currentVehicleIndex = cars.Count-1;
		}

        // Saves only when the car it lands on is unlocked, so landing on a locked car is never
        // written to disk.
        if (isUnlocked(getCurrentCarName()) == true)
        {
            Save();
        }
    }

    /// <summary>
    /// Falls back to index 0, the one built-in car that starts unlocked.
    /// </summary>
    public void CheckCurrentCarUnlockStatus()
    {
        if (isUnlocked(getCurrentCarName()) == false)
        {
            currentVehicleIndex = 0;
        }
    }

    /// <summary>
    /// An out-of-range id selects index 0 instead of throwing.
    /// </summary>
    public void setCurrentCarIndex(int id)
    {
        if (id >= 0 && id < cars.Count)
        {
            currentVehicleIndex = id;
        }
        else
        {
            currentVehicleIndex = 0;
        }
    }

    public int getCurrentCarIndex()
	{
		return this.currentVehicleIndex;
	}

    public int getTotalCarCount()
    {
        if(cars != null)
        {
            return cars.Count;
        }

        return 0;
    }

    /// <summary>
    /// Looks up the car by CarData.index. Returns "???" when no car has that index, and Unlock and
    /// isUnlocked then log it as missing.
    /// </summary>
    public string getCurrentCarName()
	{
		string myCar = "???";

        foreach (string key in cars.Keys)
		{
			if(cars[key].index == currentVehicleIndex)
			{
				myCar = cars[key].myName;
			}
		}

		return myCar;
	}

	/// <summary>
	/// Returns an empty string when no car has the current index.
	/// </summary>
	public string getCurrentCarSpecs()
	{
		string specs = string.Empty;

		foreach (string key in cars.Keys)
		{
			if (cars[key].index == currentVehicleIndex)
			{
                specs = cars[key].Specs();
			}
		}

		return specs;
	}

    /// <summary>
    /// Builds the full built-in table: each key equals the car's myName, indices run from 0 to 18,
    /// and only index 0 starts unlocked.
    /// </summary>
    void CreateCarDataDictionary()
    {
        MyDebug.Log("Creating car data directory");

        if(cars != null)
        {
            MyDebug.Log("Warning: overriding cars directory");
        }

        cars = new Dictionary<string, CarData>
        {
            { "先驱者", new CarData(0, "先驱者", true,"你的第一辆车")},
            { "肌肉", new CarData(1, "肌肉", false,"存活20秒")},
            { "柩车", new CarData(2, "柩车", false,"存活30秒\n使用2辆车")},
            { "大轿车", new CarData(3, "大轿车", false,"存活45秒\n使用柩车")},
            { "黄包车", new CarData(4, "黄包车", false,"存活90秒")},
            { "巴士", new CarData(5, "巴士", false,"驾驶1000米\n从该出发点")},
            { "振作", new CarData(6, "振作", false,"150辆车被撞毁\n于一局游戏中") },
			{ "拾取", new CarData(7, "拾取", false,"拾取10个道具\n于一局游戏中") },
			{ "双座四轮轿式马车", new CarData(8, "双座四轮轿式马车", false,"存活45秒\n使用5辆车")},
			{ "重型面包车", new CarData(9, "重型面包车", false,"在大灾变中存活")},
			{ "大型", new CarData(10, "大型", false,"驾车穿过检查站")},
			{ "旅行房车", new CarData(11, "旅行房车", false,"释放鬼魂")},
			{ "碎片", new CarData(12, "碎片", false,"唤醒轰鸣者") },
			{ "特大型", new CarData(13, "特大型", false,"存活60秒\n使用10辆车")},
			{ "多功能越野车", new CarData(14, "多功能越野车", false,"摧毁UFO的存在证据")},
			{ "卡车", new CarData(15, "卡车", false,"驾驶2000米\n从该出发点")},
			{ "野兽", new CarData(16, "野兽", false,"玩了1000局游戏")},
            { "酷巴士", new CarData(17, "酷巴士", false, "扰乱直升机的注意力")},
            { "迷你飞机", new CarData(18, "迷你飞机", false, "找到迷你飞机")},
        };
    }

    /// <summary>
    /// Repairs a loaded table. It adds each built-in car that is missing, with fresh stats, and
    /// leaves the progress of existing entries alone. It removes two keys that are not in the
    /// built-in list, reapplies fixed indices and unlock texts, then saves.
    /// </summary>
    void UpdateCarDataDictionary()
    {
        MyDebug.Log("Updating car data directory");

        if (cars == null)
        {
            MyDebug.Log("Warning: no car directory found");
            return;
        }

        if(cars.ContainsKey("先驱者") == false)
            cars.Add("先驱者", new CarData(0, "先驱者", true, "你的第一辆车"));

        if (cars.ContainsKey("肌肉") == false)
            cars.Add("肌肉", new CarData(1, "肌肉", false, "存活20秒"));

        if (cars.ContainsKey("柩车") == false)
            cars.Add("柩车", new CarData(2, "柩车", false, "存活30秒\n使用2辆车"));

        if (cars.ContainsKey("大轿车") == false)
            cars.Add("大轿车", new CarData(3, "大轿车", false, "存活45秒\n使用柩车"));

        if (cars.ContainsKey("黄包车") == false)
            cars.Add("黄包车", new CarData(4, "黄包车", false, "存活90秒"));

        if (cars.ContainsKey("巴士") == false)
            cars.Add("巴士", new CarData(5, "巴士", false, "驾驶1000米\n从该出发点"));

        if (cars.ContainsKey("振作") == false)
            cars.Add("振作", new CarData(6, "振作", false, "150辆车被撞毁\n于一局游戏中"));

        if (cars.ContainsKey("拾取") == false)
            cars.Add("拾取", new CarData(7, "拾取", false, "拾取10个道具\n于一局游戏中"));

        if (cars.ContainsKey("双座四轮轿式马车") == false)
            cars.Add("双座四轮轿式马车", new CarData(8, "双座四轮轿式马车", false, "存活45秒\n使用5辆车"));

        if (cars.ContainsKey("重型面包车") == false)
            cars.Add("重型面包车", new CarData(9, "重型面包车", false, "在大灾变中存活"));

        if (cars.ContainsKey("大型") == false)
            cars.Add("大型", new CarData(10, "大型", false, "驾车穿过检查站"));

        if (cars.ContainsKey("旅行房车") == false)
            cars.Add("旅行房车", new CarData(11, "旅行房车", false, "释放鬼魂"));

        if (cars.ContainsKey("碎片") == false)
            cars.Add("碎片", new CarData(12, "碎片", false, "唤醒轰鸣者"));

        if (cars.ContainsKey("特大型") == false)
            cars.Add("特大型", new CarData(13, "特大型", false, "存活60秒\n使用10辆车"));

        if (cars.ContainsKey("多功能越野车") == false)
            cars.Add("多功能越野车", new CarData(14, "多功能越野车", false, "摧毁UFO的存在证据"));

        if (cars.ContainsKey("卡车") == false)
            cars.Add("卡车", new CarData(15, "卡车", false, "驾驶2000米\n从该出发点"));

        if (cars.ContainsKey("野兽") == false)
            cars.Add("野兽", new CarData(16, "野兽", false, "玩了1000局游戏"));

        if (cars.ContainsKey("酷巴士") == false)
            cars.Add("酷巴士", new CarData(17, "酷巴士", false, "扰乱直升机的注意力"));

        if (cars.ContainsKey("迷你飞机") == false)
            cars.Add("迷你飞机", new CarData(18, "迷你飞机", false, "找到迷你飞机"));

        // Removing these keeps Count in line with indices 0 to 18, which browseCars' wrap depends
        // on.
        if (cars.ContainsKey("CLASSIC") == true)
            cars.Remove("CLASSIC");

        if(cars.ContainsKey("ICE CLEANER") == true)
            cars.Remove("ICE CLEANER");

        // These overwrite the text and index held in the save, so the built-in values win on every
        // start.
        this.cars["大轿车"].unlockDescription = "未解锁\n\n存活45秒\n使用柩车";
        this.cars["大轿车"].index = 3;
        this.cars["巴士"].index = 5;

        this.cars["双座四轮轿式马车"].unlockDescription = "未解锁\n\n存活45秒\n使用5辆车";

        this.cars["重型面包车"].unlockDescription = "未解锁" +
                                                "\n\n存活" +
                                                "\n在大灾变";
        this.cars["大型"].unlockDescription = "未解锁" +
                                                "\n\n驾车穿过" +
                                                "\n检查站";
        this.cars["旅行房车"].unlockDescription = "未解锁" +
                                                "\n\n释放" +
                                                "\n鬼魂";
        this.cars["碎片"].unlockDescription = "未解锁" +
                                                "\n\n唤醒" +
                                                "\n轰鸣者";
        this.cars["特大型"].unlockDescription = "未解锁" +
                                                "\n\n存活60秒" +
                                                "\n使用10辆车";
        this.cars["多功能越野车"].unlockDescription = "未解锁" +
                                                "\n\n摧毁" +
                                                "\nUFO的存在证据";
        this.cars["卡车"].unlockDescription = "未解锁" +
                                                "\n\n驾驶2000米" +
                                                "\n从该出发点";
        this.cars["野兽"].unlockDescription = "未解锁" +
                                                "\n\n累计" +
                                                "\n玩了1000局游戏";

        this.cars["迷你飞机"].unlockDescription = "未解锁" +
                                                "\n\n找到迷你飞机";

        this.cars["酷巴士"].unlockDescription = "未解锁" +
                                                "\n\n扰乱直升机的注意力";

        // Because of this call, every start rewrites both the file and PlayerPrefs with the
        // repaired table.
        this.Save();
    }

	void PrintCarData()
	{
		foreach (string key in cars.Keys)
		{
			print(cars[key].Specs());
		}
	}

	/// <summary>
	/// For a matching key it unlocks the car, rewinds MainosManager's ad counter and asks GPManager
	/// to save to the cloud. It does not call Save itself.
	/// </summary>
	public void Unlock(string carName)
	{
        // Returns early for a car that is already unlocked, so the ad counter and cloud save run
        // only on a first unlock.
        if(this.isUnlocked(carName) == true)
        {
            return;
        }

		bool missing = true;

		foreach (string key in cars.Keys)
		{
			if(key == carName)
			{
				missing = false;
                MyDebug.Log("Unlock:" + carName);
				cars[key].UnlockMe();

                if (MainosManager.Instance != null)
                {
                    MainosManager.Instance.RewindAdCounter();
                }

                if (GPManager.Instance != null) {
                    GPManager.Instance.SaveToCloud();
                }
            }
		}

		if(missing == true)
		{
			MyDebug.Log("CAR MISSING FROM DICTIONARY: " + carName);
		}
	}

    /// <summary>
    /// Opens a 0.1 s real-time window that Update closes once it has passed.
    /// </summary>
    public void ClickLocked()
    {
        clickEndTime = Time.realtimeSinceStartup + 0.1f;
        lockedWasClicked = true;
    }

    public bool isLockedClicked()
    {
        return this.lockedWasClicked;
    }

    public bool isCurrentUnlocked()
    {
        return this.isUnlocked(this.getCurrentCarName());
    }

    /// <summary>
    /// Counts unlocked cars across the table; UnlockQuery compares the count with 5 and 10.
    /// </summary>
    public int unlockedCount() {
        int count = 0;
        foreach (string key in cars.Keys)
        {
            if (cars[key].unlocked) {
                count++;
            }
        }
        return count;
    }

	/// <summary>
	/// Scans the keys; an unknown name is logged and reported as locked.
	/// </summary>
	public bool isUnlocked(string carName)
	{
		bool found = false;
		bool unlocked = false;

		foreach (string key in cars.Keys)
		{
			if(key == carName)
			{
				found = true;
				unlocked = cars[key].unlocked;
			}
		}

		if(found == false)
		{
			MyDebug.Log("CAR MISSING FROM DICTIONARY: " + carName);
		}

		return unlocked;
	}

	/// <summary>
	/// Adds m to the selected car's mileage; skipped when the table is null or no car has the
	/// current index.
	/// </summary>
	public void UpdateMileage(int m)
	{
		if (cars != null && cars.ContainsKey(getCurrentCarName()))
		{
			cars[getCurrentCarName()].AccumulateMileageBy(m);
		}
	}

	/// <summary>
	/// Pauses the game on losing focus; regaining focus does not unpause it here.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		if(GameManager.Instance != null)
		{
			if(!hasFocus)
			{
				GameManager.Instance.Pause(true);
			}
		}
	}

	/// <summary>
	/// Writes the same SaveData twice, to PlayerPrefs under MySaves and to carInfo.dat; File.Create
	/// truncates an existing file.
	/// </summary>
	public void Save()
	{
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + "/carInfo.dat");
        var saveData = new SaveData();
		saveData.cars = this.cars;
		saveData.index = this.currentVehicleIndex;

        PlayerPrefsSerializer.Save("MySaves", saveData);
        bf.Serialize(file, saveData);
        file.Close();
	}

    /// <summary>
    /// Restores from the PlayerPrefs copy and rewrites carInfo.dat from it. It adopts the saved
    /// cars, resets the selection to 0, then repairs and saves through UpdateCarDataDictionary.
    /// </summary>
    public void LoadFromPrefs() {
		// A stored string of one character or fewer counts as no save.
		if (PlayerPrefs.HasKey("MySaves") && PlayerPrefs.GetString("MySaves").Length > 1)
		{
			var tmpSaveData = PlayerPrefsSerializer.Load<SaveData>("MySaves");

            BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Create(Application.persistentDataPath + "/carInfo.dat");
			bf.Serialize(file, tmpSaveData);
            file.Close();

            cars = tmpSaveData.cars;
			currentVehicleIndex = 0;

            UpdateCarDataDictionary();
		}
    }

    /// <summary>
    /// Reads carInfo.dat into cars and the selected index. A missing file or one that fails with
    /// SerializationException falls back to the built-in table, which is then saved. A file that
    /// reads correctly is not saved again here.
    /// </summary>
    public void Load()
	{
		if (File.Exists(Application.persistentDataPath + "/carInfo.dat"))
		{
			MyDebug.Log("Previously saved file found.");

			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(Application.persistentDataPath + "/carInfo.dat", FileMode.Open);
			SaveData saveData = null;
			try
			{
				saveData = (SaveData)bf.Deserialize(file);
			}
			catch (SerializationException)
			{
				MyDebug.Log("Saved file can't be read, creating new.");
			}
			finally
			{
				// Closes the stream whether or not deserialization threw.
				file.Close();
			}

			// The catch leaves saveData null, which lands here and rebuilds the defaults.
			if (saveData == null)
			{
				this.CreateCarDataDictionary();
				this.Save();
				return;
			}
            
			cars = saveData.cars;
			currentVehicleIndex = saveData.index;
		}
        else
        {
            MyDebug.Log("No save file found, creating new.");
            this.CreateCarDataDictionary();
            this.Save();
        }
	}

	/// <summary>
	/// Deletes the save file if it exists, then rebuilds the built-in table in memory only; nothing
	/// is saved here.
	/// </summary>
	public void Delete()
	{
		if (File.Exists(Application.persistentDataPath + "/carInfo.dat"))
		{
            File.Delete(Application.persistentDataPath + "/carInfo.dat");
            // Clearing cars first stops CreateCarDataDictionary from logging its overwrite
            // warning.
            this.cars = null;
		}

        this.CreateCarDataDictionary();
    }
}
