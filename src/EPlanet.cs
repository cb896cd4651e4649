/// <summary>
/// The three planets; Game.CurrPlanet picks one from the current planet name.
/// </summary>
public enum EPlanet
{
	EARTH,
	FIRE,
	COLD
}
