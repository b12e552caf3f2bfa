// The start: builds the scene, then plays it with typed commands, one a line on standard input. Each
// command ends with a frame and a line of what a person would see.
using System;
using System.Globalization;
using UnityEngine;

const string help = "commands: wait S | press KEY | release KEY (LeftArrow, RightArrow, A, D, Space, LeftShift, KeypadEnter, Mouse1)"
    + " | click play|next|mute|lane0|lane1|lane2 | touch | untouch | quit";
var scene = new Scene();
Host.Frame();
Console.WriteLine(help);
Console.WriteLine(scene.Status());
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 1 && words[0] == "quit")
        break;
    string word = words.Length == 2 ? words[1] : null;
    bool isKey = Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key) && !char.IsDigit(word[0]);
    switch (words.Length == 0 ? "" : words[0])
    {
        case "wait" when float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0:
            Host.Run(seconds);
            break;
        case "press" when isKey:
            Host.Press(key);
            break;
        case "release" when isKey:
            Host.Release(key);
            break;
        case "click" when word != null && scene.Click(word):
            break;
        case "touch" when words.Length == 1:
            Host.Touch(scene.car);
            break;
        case "untouch" when words.Length == 1:
            Host.Untouch();
            break;
        default:
            Console.WriteLine(help);
            continue;
    }
    Host.Frame();
    Console.WriteLine(scene.Status());
}
