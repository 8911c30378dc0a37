// Colour indices (into Const.colr) of the game screen's side panels, borders and texts
public enum GTID
{
	GUI = 2,
	BorderL = 3,
	Text = 6,
	Time = 0
}
