using System;

namespace Minerel.GUI
{
    [Flags]
    public enum SceneOption
    {
        None = 0,
        ClearHistory = 1 << 0,
        IgnoreHistory = 1 << 1,
        Additive = 1 << 2,
        // ClearHistory even where the scene's manifest keeps the history.
        ForceClearHistory = ClearHistory | 1 << 3,
    }
}
