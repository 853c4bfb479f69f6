/// <summary>
/// Plain enums with no logic; members without an explicit value count up from zero in declaration
/// order.
/// </summary>
public enum AnimationSpeed
{
  X1,
  X1_25,
  X1_50
};

public enum BannerFont
{
	RobotoSlab,
	Freshman,
	CrashALike,
	JFRockSolid,
	KOMTITP,
	Nougat,
	OldLondon,
	WoodcutterStorm,
	RobinGraffiti,
	Omnibus
}

public enum BannerTextEffect
{
	Plain,
	Outline,
	Shadow,
	HorizontalStripes,
	VerticalStripes
}

public enum BannerType
{
	None,
	X4,
	X9,
	X17,
	X1,
	Pyro
}

public enum BodyPartType
{
	Glasses,
	Hair,
	Hat,
	HatHorizontal,
	HatShadow,
	Head,
	Jacket,
	JacketDetail,
	JacketShadow,
	Material1,
	Material2,
	Material3,
	Material4,
	MaterialBottom,
	MaterialLeft,
	MaterialRight,
	MaterialSquares,
	MaterialTop,
	Neck,
	Scarf,
	ScarfHorizontal,
	ScarfVertical,
	ScarfShadow,
	Shirt,
	ShirtSmall,
	ShirtHorizontal,
	ShirtVertical,
	ShirtDetail,
	ShirtDetailPlain,
	ShirtDetailShadow,
	ShirtShoulders,
	ShirtShadow,
	ShirtShadowSmall,
	Torso,
	Trouser,
	TrouserDetail,
	TrouserShadow,
	/// <summary>
	/// None is not the default here: counting from Glasses at zero it is 37, so
	/// default(BodyPartType) is Glasses.
	/// </summary>
	None,
	Material,
	MaterialTwo,
	MaterialTwo1,
	MaterialTwo2,
	MaterialTwo3,
	MaterialTwoSquares,
	MaterialTwoTop,
	MaterialTwoBottom,
	ScarfLeft,
	ScarfRight,
	Hands
}

public enum ColorButtonType
{
	Default,
	Custom,
	Add
}

public enum ColorPurpose
{
	Material,
	Garment,
	Banner
}

public enum EditPurpose
{
	Character,
	/// <summary>
	/// EditPurpose.Material is 1 while ColorPurpose.Material and FunctionPurpose.Material are 0, so
	/// casting between these enums by number mixes up members.
	/// </summary>
	Material,
	Banner
};

public enum FunctionPurpose
{
	Material,
	Fan
}

public enum ItemLevel
{
	Generic,
	Category,
	Custom,
	Unavailable
}

public enum MaterialType
{
	/// <summary>
	/// None is zero, so an unset MaterialType field reads as None.
	/// </summary>
	None,
	Cardboard,
	Scarf,
	PlasticScarf,
	FlareOrange,
	SmallFlag,
	MediumFlag,
	LargeFlag,
	FlareColor,
	SmokeCan,
	HandBanner,
	PyroBanner
}

public enum StandSize
{
	X90,
	X162
}

/// <summary>
/// The banner editor's tutorial steps: step 38 in the stand editor opens the banner editor, and
/// Banner_8 is back in the stand editor.
/// </summary>
public enum TutorialStep
{
	Banner_1 = 39,
	/// <summary>
	/// Each following member adds one, so Banner_2 is 40 and Banner_8 is 46.
	/// </summary>
	Banner_2,
	Banner_3,
	Banner_4,
	Banner_5,
	Banner_6,
	Banner_7,
	Banner_8
}
