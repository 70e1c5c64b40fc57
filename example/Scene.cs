// The scene that the Unity editor would hold for Script, built in code: each element is a
// component on a GameObject of its own. The example and the tests both start from it.
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    public readonly Script script;

    public Scene()
    {
        GameObject display = new GameObject("Display");
        script = display.AddComponent<Script>();
        display.AddComponent<AudioSource>();

        script.text = new Text[10];
        for (int i = 0; i < script.text.Length; i++)
        {
            script.text[i] = Add<Text>("Row " + (i + 1));
        }

        // One bell toggle a transition, all on.
        script.toggles = new Toggle[20];
        for (int i = 0; i < script.toggles.Length; i++)
        {
            script.toggles[i] = Add<Toggle>("Bell " + i);
            script.toggles[i].isOn = true;
        }

        script.toggleForce = Add<Toggle>("Forced bell");
        script.Sliderdelay = Add<Slider>("Delay");
        script.Sliderdelay.value = 5;
        script.sliderText = Add<Text>("Delay text");
        script.sliderText.text = "5 second delay";
        script.scheduleType = Add<Dropdown>("Schedule");
        script.SystemTime = Add<Text>("Clock");
        script.debugText = Add<TextMesh>("Debug");
        script.highlight = new GameObject("Highlight").transform;
        script.highlight2 = new GameObject("Highlight 2").transform;
    }

    static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }
}
