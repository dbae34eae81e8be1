/// <summary>
/// Where DebugMessage shows its lines. The order matters: DebugMessage compares kind >= GRAPHIC.
/// </summary>
public enum show_kind
{
	OFF,
	EDITOR_LOG,
	GRAPHIC,
	BOTH
}
