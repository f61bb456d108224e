// Stand-in for the Unity engine (not the real engine): an animator that only keeps its current
// state name and bool parameters; no clips or animation events run.
using System.Collections.Generic;

namespace UnityEngine;

public sealed class Animator : Behaviour
{
    private List<string> boolNames = new();
    private List<bool> boolValues = new();

    public string currentState { get; private set; } = "";

    public void Play(string stateName) => currentState = stateName;

    public void Play(string stateName, int layer, float normalizedTime) => currentState = stateName;

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(currentState);

    public bool GetBool(string name) => boolNames.Contains(name) && boolValues[boolNames.IndexOf(name)];

    public void SetBool(string name, bool value)
    {
        if (!boolNames.Contains(name))
        {
            boolNames.Add(name);
            boolValues.Add(value);
        }
        boolValues[boolNames.IndexOf(name)] = value;
    }
}
