/*
 * Shows a live 12-hour clock, builds a table of 20 daily transition times for the schedule picked
 * in a dropdown, highlights the current row, and plays a sound ahead of each enabled transition.
 * Each frame, Update refreshes fullTime through FixClock, then checkTimes compares it with the
 * slot after index. Once that slot has passed, resetPeriod rescans the table to set index and
 * period and to move both highlights. FixClock and updateTimes must run before resetPeriod,
 * because it reads fullTime and the time arrays. The methods share fullTime, index and ringed, and
 * Update rebuilds the table only when the dropdown value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Script : MonoBehaviour
{
    AudioSource sounds;
    /// <summary>
    /// Ten rows of the schedule; updateTimes writes row k from slots 2k and 2k+1.
    /// </summary>
    public Text[] text;

    /// <summary>
    /// Indexed by slot: checkTimes reads toggles[index + 1] for index from -1 to 18, so it needs 20
    /// entries, one per slot.
    /// </summary>
    public Toggle[] toggles;
    public Toggle toggleForce;
    public Slider Sliderdelay;
    public Text sliderText;
    public Dropdown scheduleType;
    public Text SystemTime;

    //Hours and Mins correspond to period transitions. Dropdown start = 0
    int[] currentTimesHours = new int[20];
    /// <summary>
    /// Paired with the hours array above: slot i is the hour and minute of transition i, and
    /// updateTimes fills each schedule in rising order except where noted there.
    /// </summary>
    int[] currentTimesMins = new int[20];

    /// <summary>
    /// Seconds since midnight as of the last FixClock call, for example 8:02:00 gives 28920.
    /// </summary>
    public int fullTime;
    public double period;
    /// <summary>
    /// Last slot whose time is not after fullTime, or -1 before slot 0; checkTimes stops at 19
    /// because no slot follows it.
    /// </summary>
    public int index;
    public TextMesh debugText;
    private int lastSchedule;
    /// <summary>
    /// Values from the end of the previous frame, so Update can notice when the dropdown or slider
    /// changes.
    /// </summary>
    private int lastDelay;
    public Transform highlight;
    public Transform highlight2;

    /// <summary>
    /// True once the coming transition has rung early, so it rings only once per transition.
    /// </summary>
    bool ringed;

    void Awake()
    {
        // Unity ignores targetFrameRate while vSyncCount is non-zero, so vSync is turned off
        // first; at 30 frames a second, every whole-second value of fullTime is still seen.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
    }

    void Start()
    {
        ringed = false;
        // fullTime must be set before resetPeriod runs below.
        FixClock();
        sounds = GetComponent<AudioSource>();
        // Mass Early Release is the starting schedule; the table and highlights are built for it
        // right away.
        scheduleType.value = 2;
        updateTimes();
        resetPeriod();
    }

    void Update()
    {
        FixClock();
        checkTimes();

        // Held frames only refresh the label, but a change in the slider value clears ringed, so
        // the next transition can ring again under the new delay.
        if(Input.GetMouseButton(0))
        {
            sliderText.text = Sliderdelay.value + " second delay";
            if(lastDelay != (int)Sliderdelay.value)
            {
                ringed = false;
            }
        } 

        else if(Input.GetMouseButtonUp(0))
        {
            sliderText.text = Sliderdelay.value + " second delay";
            // The table is rebuilt only when, on the frame the button is released, the dropdown
            // value differs from the value stored at the end of the previous frame.
            if (scheduleType.value != lastSchedule)
            {
                updateTimes();
                resetPeriod();
                ringed = false;
            }
        }
        lastSchedule = scheduleType.value;
        lastDelay = (int)Sliderdelay.value;
    }

    public int secondsAtTime(int hour, int minute)
    {
        // Whole minutes only; callers add seconds themselves. 8:02 gives 28800 + 120 = 28920.
        return hour * 60 * 60 + minute * 60;
    }

    public void checkTimes()
    {
        // At index 19 no later slot exists, so nothing rings until resetPeriod runs again after a
        // schedule change.
        if (index != 19)
        {
            debugText.text = index + " " + (index+1) + " " + period + "   " + toggles[index+1].gameObject + "\n";
            debugText.text += !ringed + " " + toggles[index+1].isOn;

            int delay = (int)Sliderdelay.value;
            // The +1 makes the early ring fire one second before the delay, so even a zero delay
            // rings one second ahead. With delay 5, at 8:01:54 (28914) the limit is 28920, which
            // matches slot 8:02 and so it rings.
            int upperLimit = fullTime + delay + 1;

            int fullTimeNext = secondsAtTime(currentTimesHours[index + 1], currentTimesMins[index + 1]);
            if (!ringed && toggles[index + 1].isOn && fullTimeNext <= upperLimit)
            {
                sounds.Play();
                ringed = true;
            }
            // The slot has now been reached. The force toggle rings a second time at the exact
            // moment, and resetPeriod then moves index to this slot or beyond.
            if (fullTimeNext <= fullTime)
            {
                if (toggles[index + 1].isOn && toggleForce.isOn)
                {
                    sounds.Play();
                }

                resetPeriod();
                ringed = false;
            }
        }
    }

    public void FixClock()
    {
        int ourHours = System.DateTime.Now.Hour;
        int ourMinutes = System.DateTime.Now.Minute;
        int ourSeconds = System.DateTime.Now.Second;
        // For example 14:07:30 gives 50400 + 420 + 30 = 50850.
        fullTime = secondsAtTime(ourHours, ourMinutes) + ourSeconds;
        // 24-hour to 12-hour: 13 gives 1, 12 gives 12 and 0 gives 12.
        SystemTime.text = ((ourHours+11) % 12 + 1) + ":" + ourMinutes.ToString("00") + ":" + ourSeconds.ToString("00");
    }

    public void resetPeriod()
    {
        period = 0;
        index = -1;

        // Scans forward and stops at the first slot later than now, so index becomes the last slot
        // already reached. Early Release sets slots 18 and 19 to 0:00, so once slot 17 has passed,
        // the scan runs on to index 19.
        for(int i = 0; i < 20; i++)
        {
            if(fullTime < secondsAtTime(currentTimesHours[i], currentTimesMins[i]))
            {
                break;
            }
            
            debugText.text = i.ToString();

            index = i;
            // Maps a slot to a row: slot 2k gives k+1 and slot 2k+1 gives k+2. So slot 0 gives 1,
            // slot 1 gives 2, slot 18 gives 10, and slot 19 gives 11, which wraps to 0. Before
            // slot 0 the loop breaks at once, so period also stays 0.
            period = (Mathf.Ceil((float)i/2+.5f) + i%2)%11;
        }

        // Each period moves the highlight down by about 0.777; period 1 puts it at y 2.966 and
        // period 2 at about 2.189.
        highlight.transform.position = new Vector3(highlight.transform.position.x, (float)(-0.776714285714*(period-1)+2.966), 103);

        // The x position depends on whether the last slot reached is odd or even; index -1 counts
        // as even, because C# gives -1 % 2 = -1.
        if (index % 2 == 1)
        {
            highlight2.transform.position = new Vector3(-0.9623f, highlight.transform.position.y, 102);
        }
        else
        {
            highlight2.transform.position = new Vector3(-0.184f, highlight.transform.position.y, 102);
        }
        // With period 0 (before the first slot or after the last), highlight2 only moves to z 104
        // and keeps its x.
        if(period == 0)
        {
            highlight2.transform.position = new Vector3(highlight2.transform.position.x, highlight.transform.position.y, 104);
        }
    }
    
    public void updateTimes()
    {
        // Each branch starts from fixed times and adds alternating gaps, carrying minutes past 60
        // into the hour. Here slot 2 is 8:02 + 5 = 8:07 and slot 3 is 8:37, and the loop fills all
        // 20 slots. Dropdown values above 6 leave the previous table in place.
        if (scheduleType.value == 0) //Normal
        {
            int massPeriodMins = 30;
            int regularPeriodMins = 5;

            currentTimesHours[0] = 7;
            currentTimesMins[0] = 28;

            currentTimesHours[1] = 8;
            currentTimesMins[1] = 2;

            for (int i = 2; i < 20; i++)
            {
                if (i % 2 == 0) //regular
                {
                    currentTimesHours[i] = currentTimesHours[i - 1] + (currentTimesMins[i - 1] + regularPeriodMins) / 60;
                    currentTimesMins[i] = (currentTimesMins[i - 1] + regularPeriodMins) % 60;
                }
                else //mass
                {
                    currentTimesHours[i] = currentTimesHours[i - 1] + (currentTimesMins[i - 1] + massPeriodMins) / 60;
                    currentTimesMins[i] = (currentTimesMins[i - 1] + massPeriodMins) % 60;
                }
            }
        }
        else if (scheduleType.value == 1) //Early Release
        {
            int massPeriodMins = 30;
            int regularPeriodMins = 5;

            currentTimesHours[0] = 9;
            currentTimesMins[0] = 30;

            //Period 1
            for (int i = 1; i < 18; i++)
            {
                if (i % 2 == 0) //regular
                {
                    currentTimesHours[i] = currentTimesHours[i - 1] + (currentTimesMins[i - 1] + regularPeriodMins) / 60;
                    currentTimesMins[i] = (currentTimesMins[i - 1] + regularPeriodMins) % 60;
                }
                else //mass
                {
                    currentTimesHours[i] = currentTimesHours[i - 1] + (currentTimesMins[i - 1] + massPeriodMins) / 60;
                    currentTimesMins[i] = (currentTimesMins[i - 1] + massPeriodMins) % 60;
                }

            }

            currentTimesHours[18] = 0;
            currentTimesMins[18] = 0;

            currentTimesHours[19] = 0;
            currentTimesMins[19] = 0;
        }
        else if (scheduleType.value == 2) //Mass Early Release
        {
            int regularPeriodMins = 41;
            int massPeriodMins = 3;

            currentTimesHours[0] = 7;
            currentTimesMins[0] = 28;

            currentTimesHours[1] = 8;
            currentTimesMins[1] = 12;

            // Each pair of slots adds 44 minutes, so slot 17 is 8:12 + 8 × 44 = 14:04, three
            // minutes before the fixed slot 18.
            for (int i = 2; i < 18; i++)
            {
                if (i % 2 == 0) //mass
                {
                    currentTimesHours[i] = currentTimesHours[i-1] + (currentTimesMins[i-1] + massPeriodMins) / 60;
                    currentTimesMins[i] = (currentTimesMins[i-1] + massPeriodMins) % 60;
                }
                else //normal
                {
                    currentTimesHours[i] = currentTimesHours[i-1] + (currentTimesMins[i-1] + regularPeriodMins) / 60;
                    currentTimesMins[i] = (currentTimesMins[i-1] + regularPeriodMins) % 60;
                }
            }

            currentTimesHours[18] = 14;
            currentTimesMins[18] = 7;

            currentTimesHours[19] = 14;
            currentTimesMins[19] = 45;
        } 
        else if (scheduleType.value == 3) //Progress Report
        {
            int A_mins = 34, B_mins = 3;

            currentTimesHours[0] = 8;
            currentTimesMins[0] = 28;

            currentTimesHours[1] = 9;
            currentTimesMins[1] = 6;

            for (int i = 2; i < 18; i++)
            {
                if (i % 2 == 0) //B long mass
                {
                    currentTimesHours[i] = currentTimesHours[i - 1] + (currentTimesMins[i - 1] + B_mins) / 60;
                    currentTimesMins[i] = (currentTimesMins[i - 1] + B_mins) % 60;
                }
                else //A reg
                {
                    currentTimesHours[i] = currentTimesHours[i - 1] + (currentTimesMins[i - 1] + A_mins) / 60;
                    currentTimesMins[i] = (currentTimesMins[i - 1] + A_mins) % 60;
                }
            }

            // Adds to the minute field alone with no carry into the hour; slot 17 comes out of the
            // loop at 9:06 + 8 × 37 = 14:02 and becomes 14:04.
            currentTimesMins[17] += 2;
            currentTimesHours[18] = 14;
            currentTimesMins[18] = 7;

            currentTimesHours[19] = 14;
            currentTimesMins[19] = 45;
        }
        else if (scheduleType.value == 4) //Rally
        {
            int A_mins = 26, B_mins = 3;

            currentTimesHours[0] = 9;
            currentTimesMins[0] = 28;

            currentTimesHours[1] = 9;
            currentTimesMins[1] = 56;

            for (int i = 2; i < 18; i++)
            {
                // All four cases are odd, so the extra time only lengthens the 26-minute gaps.
                // Slot 17 works out to 9:56 + 8 × 29 + 4 × 4 = 14:04.
                int extraMins = 0;
                switch (i)
                {
                    case 9:
                    case 11:
                    case 13:
                    case 15:
                        extraMins = 4;
                        break;
                }

                if (i % 2 == 0) //B long mass
                {
                    currentTimesHours[i] = currentTimesHours[i - 1] + (currentTimesMins[i - 1] + B_mins + extraMins) / 60;
                    currentTimesMins[i] = (currentTimesMins[i - 1] + B_mins + extraMins) % 60;
                }
                else //A reg
                {
                    currentTimesHours[i] = currentTimesHours[i - 1] + (currentTimesMins[i - 1] + A_mins + extraMins) / 60;
                    currentTimesMins[i] = (currentTimesMins[i - 1] + A_mins + extraMins) % 60;
                }

            }

            currentTimesHours[18] = 14;
            currentTimesMins[18] = 7;

            currentTimesHours[19] = 14;
            currentTimesMins[19] = 45;
        }
        else if (scheduleType.value == 5) //School Assembly
        {
            int A_mins = 14, B_mins = 3;

            currentTimesHours[0] = 10;
            currentTimesMins[0] = 28;

            currentTimesHours[1] = 10;
            currentTimesMins[1] = 44;

            for (int i = 2; i < 18; i++)
            {
                // As in Rally, but with 16 extra minutes: 10:44 + 8 × 17 + 4 × 16 gives 14:04 for
                // slot 17.
                int extraMins = 0;
                switch (i)
                {
                    case 9:
                    case 11:
                    case 13:
                    case 15:
                        extraMins = 16;
                        break;
                }

                if (i % 2 == 0) //B long mass
                {
                    currentTimesHours[i] = currentTimesHours[i - 1] + (currentTimesMins[i - 1] + B_mins + extraMins) / 60;
                    currentTimesMins[i] = (currentTimesMins[i - 1] + B_mins + extraMins) % 60;
                }
                else //A reg
                {
                    currentTimesHours[i] = currentTimesHours[i - 1] + (currentTimesMins[i - 1] + A_mins + extraMins) / 60;
                    currentTimesMins[i] = (currentTimesMins[i - 1] + A_mins + extraMins) % 60;
                }

            }

            currentTimesHours[18] = 14;
            currentTimesMins[18] = 7;

            currentTimesHours[19] = 14;
            currentTimesMins[19] = 45;
        }
        else if (scheduleType.value == 6) //Early Mass Assembly
        {
            int A_mins = 38, B_mins = 3;

            currentTimesHours[0] = 7;
            currentTimesMins[0] = 28;

            currentTimesHours[1] = 8;
            currentTimesMins[1] = 24;

            for (int i = 2; i < 18; i++)
            {
                // Three extra minutes on each of four odd slots: 8:24 + 8 × 41 + 12 gives 14:04
                // for slot 17.
                int assemblyAdd = 0;
                switch (i)
                {
                    case 9:
                    case 11:
                    case 13:
                    case 15:
                        assemblyAdd = 3;
                        break;
                }

                if (i % 2 == 0) //B long mass
                {
                    currentTimesHours[i] = currentTimesHours[i - 1] + (currentTimesMins[i - 1] + B_mins + assemblyAdd) / 60;
                    currentTimesMins[i] = (currentTimesMins[i - 1] + B_mins + assemblyAdd) % 60;
                }
                else //A reg
                {
                    currentTimesHours[i] = currentTimesHours[i - 1] + (currentTimesMins[i - 1] + A_mins + assemblyAdd) / 60;
                    currentTimesMins[i] = (currentTimesMins[i - 1] + A_mins + assemblyAdd) % 60;
                }

            }
            currentTimesHours[18] = 14;
            currentTimesMins[18] = 7;

            currentTimesHours[19] = 14;
            currentTimesMins[19] = 45;
        }
        

        // (h - 1) % 12 + 1 turns 14 into 2 and 12 into 12. Hour 0 shows as 0, because in C# -1 %
        // 12 is -1.
        text[0].text = ((currentTimesHours[0] - 1) % 12 + 1) + ":" + currentTimesMins[0].ToString("00") + " - " + ((currentTimesHours[1] - 1) % 12 + 1) + ":" + currentTimesMins[1].ToString("00");
        text[1].text = ((currentTimesHours[2] - 1) % 12 + 1) + ":" + currentTimesMins[2].ToString("00") + " - " + ((currentTimesHours[3] - 1) % 12 + 1) + ":" + currentTimesMins[3].ToString("00");
        text[2].text = ((currentTimesHours[4] - 1) % 12 + 1) + ":" + currentTimesMins[4].ToString("00") + " - " + ((currentTimesHours[5] - 1) % 12 + 1) + ":" + currentTimesMins[5].ToString("00");
        text[3].text = ((currentTimesHours[6] - 1) % 12 + 1) + ":" + currentTimesMins[6].ToString("00") + " - " + ((currentTimesHours[7] - 1) % 12 + 1) + ":" + currentTimesMins[7].ToString("00");
        text[4].text = ((currentTimesHours[8] - 1) % 12 + 1) + ":" + currentTimesMins[8].ToString("00") + " - " + ((currentTimesHours[9] - 1) % 12 + 1) + ":" + currentTimesMins[9].ToString("00");
        text[5].text = ((currentTimesHours[10] - 1) % 12 + 1) + ":" + currentTimesMins[10].ToString("00") + " - " + ((currentTimesHours[11] - 1) % 12 + 1) + ":" + currentTimesMins[11].ToString("00");
        text[6].text = ((currentTimesHours[12] - 1) % 12 + 1) + ":" + currentTimesMins[12].ToString("00") + " - " + ((currentTimesHours[13] - 1) % 12 + 1) + ":" + currentTimesMins[13].ToString("00");
        text[7].text = ((currentTimesHours[14] - 1) % 12 + 1) + ":" + currentTimesMins[14].ToString("00") + " - " + ((currentTimesHours[15] - 1) % 12 + 1) + ":" + currentTimesMins[15].ToString("00");
        text[8].text = ((currentTimesHours[16] - 1) % 12 + 1) + ":" + currentTimesMins[16].ToString("00") + " - " + ((currentTimesHours[17] - 1) % 12 + 1) + ":" + currentTimesMins[17].ToString("00");
        text[9].text = ((currentTimesHours[18] - 1) % 12 + 1) + ":" + currentTimesMins[18].ToString("00") + " - " + ((currentTimesHours[19] - 1) % 12 + 1) + ":" + currentTimesMins[19].ToString("00");
    }
}
