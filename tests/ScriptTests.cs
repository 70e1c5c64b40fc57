/*
 * Tests run Script in the scene that the example builds, after Awake and Start, and either send
 * Update with the Input flags set by hand or call Script's methods directly after setting fullTime
 * to a chosen time of day. Bells are counted by capturing the console, where the stub AudioSource
 * prints one BELL line per Play. Input's flags and Console.Out are static, so each test resets or
 * restores them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class, so the tests run one at a time: Input and the console that counts bells are shared.
public class ScriptTests
{
    // The scene as the example builds it, after Unity's Awake and Start.
    static Script Started()
    {
        // Input's fields are static and may still hold what an earlier test left in them.
        Input.mouseHeld = false;
        Input.mouseReleased = false;
        Script script = new Scene().script;
        script.gameObject.SendMessage("Awake");
        script.gameObject.SendMessage("Start");
        return script;
    }

    static void At(Script script, int hour, int minute, int second = 0)
    {
        // Only the seconds part is added here, so At(script, 8, 11, 54) is secondsAtTime(8, 11) +
        // 54.
        script.fullTime = script.secondsAtTime(hour, minute) + second;
    }

    // How many times the AudioSource played while the action ran.
    static int Bells(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally, so an action that throws does not leave later output captured.
            Console.SetOut(console);
        }
        return output.ToString().Split('\n').Count(line => line.StartsWith("BELL"));
    }

    static void Pick(Script script, int schedule)
    {
        script.scheduleType.value = schedule;
        // The release lasts one Update only; clearing it keeps later Updates from seeing a second
        // pick.
        Input.mouseReleased = true;
        script.gameObject.SendMessage("Update");
        Input.mouseReleased = false;
    }

    [Fact]
    public void StartUpSetsTheFrameRateAndFillsScheduleTwo()
    {
        Script script = Started();
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(2, script.scheduleType.value);
        Assert.Equal("7:28 - 8:12", script.text[0].text);
        Assert.Equal("2:07 - 2:45", script.text[9].text);
    }

    [Fact]
    public void ClockShowsTheTimeOfDayOnATwelveHourClock()
    {
        Script script = Started();
        DateTime before = DateTime.Now;
        script.gameObject.SendMessage("Update");
        DateTime after = DateTime.Now;
        // Both ends are taken since the second can roll over during Update; h:mm:ss in the
        // invariant culture shows 14:05:09 as 2:05:09.
        Assert.Contains(script.SystemTime.text, new[] { before, after }.Select(time => time.ToString("h:mm:ss", CultureInfo.InvariantCulture)));
    }

    [Fact]
    public void EachScheduleFillsItsRows()
    {
        Script script = Started();
        (int schedule, int row, string text)[] expected =
        {
            (0, 0, "7:28 - 8:02"), (0, 9, "12:47 - 1:17"),
            (1, 0, "9:30 - 10:00"), (1, 8, "2:10 - 2:40"), (1, 9, "0:00 - 0:00"),
            (2, 0, "7:28 - 8:12"), (2, 9, "2:07 - 2:45"),
            (3, 0, "8:28 - 9:06"), (3, 8, "1:28 - 2:04"),
            (4, 0, "9:28 - 9:56"), (4, 4, "11:26 - 11:56"),
            (5, 0, "10:28 - 10:44"), (5, 4, "11:38 - 12:08"),
            (6, 0, "7:28 - 8:24"), (6, 4, "10:30 - 11:11"),
        };
        foreach ((int schedule, int row, string text) in expected)
        {
            script.scheduleType.value = schedule;
            // updateTimes is called directly, so no Update or mouse release is needed to see each
            // schedule's rows.
            script.updateTimes();
            Assert.Equal(text, script.text[row].text);
        }
    }

    [Fact]
    public void ADropdownPickRebuildsTheRowsOnlyWhenTheValueChanged()
    {
        Script script = Started();
        // The value is taken in without a release, so the release after it finds it unchanged.
        script.scheduleType.value = 0;
        script.gameObject.SendMessage("Update");
        Pick(script, 0);
        Assert.Equal("7:28 - 8:12", script.text[0].text);

        // A pick that changes the value to 1 does rebuild the rows.
        Pick(script, 1);
        Assert.Equal("9:30 - 10:00", script.text[0].text);
    }

    [Fact]
    public void HighlightsFollowTheCurrentPeriod()
    {
        Script script = Started();

        At(script, 9, 0);
        script.resetPeriod();
        Assert.Equal(3, script.period);
        // The expected y values follow 2.966 - (period - 1) * 0.7767, so period 3 gives 2.966 -
        // 1.5534 = 1.4126.
        Assert.Equal(2.966f - 2 * 0.7767f, script.highlight.position.y, 0.001f);
        Assert.Equal(103, script.highlight.position.z);
        Assert.Equal(-0.184f, script.highlight2.position.x);
        Assert.Equal(script.highlight.position.y, script.highlight2.position.y);
        Assert.Equal(102, script.highlight2.position.z);

        At(script, 9, 41);
        script.resetPeriod();
        Assert.Equal(4, script.period);
        Assert.Equal(2.966f - 3 * 0.7767f, script.highlight.position.y, 0.001f);
        Assert.Equal(-0.9623f, script.highlight2.position.x);

        At(script, 7, 0);
        script.resetPeriod();
        Assert.Equal(0, script.period);
        Assert.Equal(2.966f + 0.7767f, script.highlight.position.y, 0.001f);
        Assert.Equal(-0.184f, script.highlight2.position.x);
        Assert.Equal(104, script.highlight2.position.z);
    }

    [Fact]
    public void BellRingsDelayPlusOneSecondsBeforeATransitionWhoseToggleIsOn()
    {
        Script script = Started();
        At(script, 8, 11, 53);
        script.resetPeriod();
        Assert.Equal(0, Bells(script.checkTimes));
        // With the 5 second delay the bell falls six seconds before 8:12, at 8:11:54, and one
        // second earlier gives none.
        At(script, 8, 11, 54);
        Assert.Equal(1, Bells(script.checkTimes));
        // A second check at the same moment gives no bell, so each transition rings once.
        Assert.Equal(0, Bells(script.checkTimes));

        // At the transition, with toggleForce off, it stays silent and the period moves on.
        At(script, 8, 12);
        Assert.Equal(0, Bells(script.checkTimes));
        Assert.Equal(2, script.period);

        script.toggleForce.isOn = true;
        At(script, 8, 14, 54);
        // With toggleForce on, the transition at 8:15 rings twice: the early bell at 8:14:54 and a
        // forced one at 8:15 itself.
        Assert.Equal(1, Bells(script.checkTimes));
        At(script, 8, 15);
        Assert.Equal(1, Bells(script.checkTimes));
        Assert.Equal(2, script.index);

        script.toggles[3].isOn = false;
        // Turning toggle 3 off silences both the early and the forced bell of the 8:56 transition.
        At(script, 8, 55, 54);
        Assert.Equal(0, Bells(script.checkTimes));
        At(script, 8, 56);
        Assert.Equal(0, Bells(script.checkTimes));
    }

    [Fact]
    public void DraggingTheDelaySliderReArmsTheBell()
    {
        Script script = Started();
        // The first Update takes in the slider's value; it and the early bell run on the real
        // clock, so their bells are not counted.
        script.gameObject.SendMessage("Update");
        At(script, 8, 11, 54);
        script.resetPeriod();
        Bells(script.checkTimes);
        Assert.Equal(0, Bells(script.checkTimes));

        script.Sliderdelay.value = 10;
        // The button is held for this one Update, as a drag; its bells are not counted.
        Input.mouseHeld = true;
        Bells(() => script.gameObject.SendMessage("Update"));
        Input.mouseHeld = false;
        Assert.Equal("10 second delay", script.sliderText.text);

        At(script, 8, 11, 54);
        script.resetPeriod();
        // The moment that gave no bell before the drag now gives one.
        Assert.Equal(1, Bells(script.checkTimes));
    }

    [Fact]
    public void DebugTextShowsIndexAndPeriod()
    {
        Script script = Started();
        At(script, 9, 0);
        script.resetPeriod();
        script.checkTimes();
        // At 9:00 the period is 3, the third of the leading numbers.
        Assert.StartsWith("4 5 3 ", script.debugText.text);
    }

    [Fact]
    public void TheLastRowOfEachAfternoonScheduleComesAndRings()
    {
        Script script = Started();
        for (int schedule = 2; schedule <= 6; schedule++)
        {
            Pick(script, schedule);
            // Schedules 2 to 6 share the last row 2:07 - 2:45, that is 14:07 to 14:45, so the same
            // times hold for each.
            At(script, 14, 10);
            script.resetPeriod();
            Assert.Equal(10, script.period);
            Assert.Equal("2:07 - 2:45", script.text[9].text);
            At(script, 14, 44, 54);
            // 14:44:54 is six seconds before the 2:45 transition, as with the 5 second delay at
            // 8:12.
            Assert.Equal(1, Bells(script.checkTimes));
        }
    }

    [Fact]
    public void AfterTheLastTransitionUpdateRunsAndADropdownPickStillWorks()
    {
        Script script = Started();
        At(script, 23, 0);
        script.resetPeriod();
        // At 23:00, after the last transition, the index is 19, the highest index of the 20 bell
        // toggles.
        Assert.Equal(19, script.index);
        Pick(script, 1);
        Assert.Equal("9:30 - 10:00", script.text[0].text);
    }
}
