/// <summary>
/// Something that supplies a game interface of type T, often itself.
/// </summary>
public interface GameInterfaceSource<T>
{
	T GameInterface { get; }
}
