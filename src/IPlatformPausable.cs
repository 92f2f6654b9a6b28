/// <summary>
/// Reports whether an object blocks unpausing, and separately whether it blocks platform unpause.
/// </summary>
public interface IPlatformPausable {

	bool ItBlocksPlatformUnpause { get; }
	bool ItBlocksUnpause { get; }
}
