using System;
using ZALNENOR.AntiCheat;

// What a game's script does with the library: keep its values protected and listen for tampering.
class Program
{
    static void Main()
    {
        FieldCheatDetector.CheatDetected += () => Console.WriteLine("A protected value was changed from outside!");

        var score = new ProtectedUInt32(0);
        var health = new ProtectedDouble(100.0);
        var ammo = new ProtectedUInt16(30);
        var coins = new ProtectedUInt64(1000);
        var hasKey = new ProtectedBool(false);

        score = score + 250u;
        health = health - 12.5;
        ammo = ammo - (short)1;
        coins = coins * 2UL;
        hasKey.Value = true;

        Console.WriteLine($"score {score}, health {health}, ammo {ammo}, coins {coins}, key {hasKey}");
        Console.WriteLine(score > 200u ? "High score!" : "Keep going");
    }
}
