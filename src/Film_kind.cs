/// <summary>
/// Kind of a film strip slot. Hair, Glass and Body index AvatarTools.Target_arr (below 4);
/// every kind but Emote indexes LoadData.FilmGrid (below 6).
/// </summary>
public enum Film_kind
{
	Hair,
	Glass,
	Body,
	Color,
	Face,
	Style,
	Emote
}
