/*
 * Keeps one car's name, lock state and running stats, and turns them into a text summary.
 * UpdateData adds one round: it counts the game, sums time and items, and keeps only the best time
 * and distance. The odometer grows separately, through AccumulateMileageBy. The class is marked
 * Serializable because BinaryFormatter needs that to store it inside SaveData.
 */
using System;

[Serializable]
public class CarData
{
    public int index;
    public string myName;
    public bool unlocked;
    public string unlockDescription;

    public int games;
    public float totalTime;
    public float timeRecord;
    public float distanceRecord;
    public int odometer;
    public int itemsPicked;
    public int specialsFound;

    public CarData(int index, string myName, bool unlocked, string description)
    {
        this.index = index;
        this.myName = myName;
        this.unlocked = unlocked;
        // The unlock hint always gets the 未解锁 heading and a blank line in front. The tests read
        // this back as "未解锁\n\n存活30秒\n使用2辆车" for a locked car.
        this.unlockDescription = "未解锁\n\n" + description;
    }

    public void UpdateData(float timeScore, int crashCount, float traveledDistance, int itemsThisRound, bool specialFound)
    {
        games++;
        totalTime += timeScore;
        itemsPicked += itemsThisRound;

        if (specialFound)
        {
            specialsFound++;
        }

        // The comparison is strict, so a tie leaves the record as it is. For example, rounds of 30
        // s and then 20 s keep 30.
        if (timeScore > timeRecord)
        {
            timeRecord = timeScore;
        }

        if (traveledDistance > distanceRecord)
        {
            distanceRecord = traveledDistance;
        }
    }

    public void AccumulateMileageBy(int m)
    {
        odometer += m;
    }

    public void UnlockMe()
    {
        unlocked = true;
    }

    /// <summary>
    /// A locked car shows only its unlock hint. Otherwise the best time gets one decimal and the
    /// distance none.
    /// </summary>
    public string Specs()
    {
        if (!unlocked)
        {
            return unlockDescription;
        }

        return myName +
               "\n\n局数: " + games +
               "\n最佳时间: " + timeRecord.ToString("0.0") + "秒" +
               "\n最远距离: " + distanceRecord.ToString("0") + "米" +
               "\n里程: " + odometer + "米" +
               "\n道具: " + itemsPicked;
    }
}
