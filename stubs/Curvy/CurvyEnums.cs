// Stand-in of the Curvy spline asset, written from this game's calls: the enums the game names.
public enum CurvyClamping
{
    Clamp,
    Loop,
    PingPong
}

public enum CurvyInterpolation
{
    Linear,
    CatmullRom,
    // Kochanek-Bartels, shaped by the spline's Tension, Continuity and Bias.
    TCB
}

public enum CurvyOrientation
{
    None
}

public enum CurvyInitialUpDefinition
{
    ControlPoint
}
