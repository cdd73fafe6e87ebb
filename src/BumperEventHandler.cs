/// <summary>
/// Handles a bumper event, given the bumper that raised it and its result.
/// </summary>
public delegate void BumperEventHandler(PhysicsBumper sender, BumperResult result);
