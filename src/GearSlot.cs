/// <summary>
/// Body slot of a gear item. The values index C.TEXT_SLOT; HandStuff, what a character carries in
/// hand, comes after the named slots.
/// </summary>
public enum GearSlot
{
	Undefined,
	Head,
	Jacket,
	Pants,
	Dorsal,
	Boots,
	Ski,
	SkiPole,
	HandStuff
}
