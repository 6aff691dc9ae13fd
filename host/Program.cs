// The start: plays the engine's part, as the player does with the game's first scene.
using UnityEngine;

class Program
{
    static void Main()
    {
        new GameObject("AppDelegate").AddComponent<AppDelegate>();
        Engine.Frames(10);

        Engine.Pause(true);
        Engine.Pause(false);
        Engine.Frame();
    }
}
