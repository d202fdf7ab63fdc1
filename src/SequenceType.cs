/// <summary>
/// The tricks, slides, falls and rescue that SceneSequence can play; each picks its SequenceParams,
/// camera and trick photo index.
/// </summary>
public enum SequenceType
{
	FrontFlip,
	BackFlip,
	Rotation_180,
	Rotation_360,
	Cork,
	Rodeo,
	Bio,
	Misty,
	FlatSpin,
	FrontFlipGrab,
	BackFlipGrab,
	Rotation_180Grab,
	Rotation_360Grab,
	CorkGrab,
	RodeoGrab,
	BioGrab,
	MistyGrab,
	FlatSpinGrab,
	Dafty,
	Ecart,
	Droit,
	Slide,
	Slide50,
	Slide50Nose,
	Slide50Tail,
	Fall,
	FallSlide,
	FallSlide50,
	FallStop,
	FallGround,
	FallEarly,
	FallAfter,
	FallWounded,
	Secours,
	Retablissement
}

/// <summary>
/// Called by SceneSequence when a sequence and its photos are done.
/// </summary>
public delegate void SequenceCallback();
