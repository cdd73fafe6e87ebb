using System;

/// <summary>
/// Sent with the combo controller's events; it carries nothing beyond the event itself.
/// </summary>
public class ComboEventArgs : EventArgs
{
}
