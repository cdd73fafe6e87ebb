/// <summary>
/// Categories for ModalStack.PushModal beside ModalCategories. SCREEN, a menu that fills the
/// screen, is 0, the one value ModalCategories leaves free.
/// </summary>
public static class ModalStackScope
{
    public const int SCREEN = 0;
}
