// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System;

namespace TaleWorlds.MountAndBlade
{
    /// <summary>
    /// Marks a class that opens missions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MissionManagerAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a method that opens a mission.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MissionMethodAttribute : Attribute
    {
    }
}
