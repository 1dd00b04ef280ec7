/*
 * Screen-size helpers read the live Screen and SystemInfo values and compare them against fixed
 * reference resolutions and aspect ratios. The enums are keys into four lookup tables, which are
 * built lazily on first use. The width and height tables are filled together, and so are the
 * portrait and landscape ratio tables. The public queries layer on one another: GetAspectRate
 * feeds isOverIPHONE5byRate, which in turn picks the reference height that GetEnlargeDisplayRate
 * scales against.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnedor;

public static class Aspect{

    public const int IPHONE4_DISPLAY_WIDTH  = 640;
	public const int IPHONE4_DISPLAY_HEIGHT	= 960;

    public const int IPHONE5_DISPLAY_WIDTH  = 640;
    public const int IPHONE5_DISPLAY_HEIGHT = 1136;
    
    public const int IPAD_DISPLAY_WIDTH		= 768;
	public const int IPAD_DISPLAY_WIDTH_2v3 = 683;
	public const int IPAD_DISPLAY_HEIGHT	= 1024;

	public const int IPADret_DISPLAY_WIDTH		= 1536;
	public const int IPADret_DISPLAY_WIDTH_2v3	= 1366;
	public const int IPADret_DISPLAY_HEIGHT		= 2048;

	public const int FULLHD_DISPLAY_WIDTH	= 1080;
	public const int FULLHD_DISPLAY_HEIGHT	= 1920;
	public const int FULLHD_DISPLAY_HEIGHT_2v3 = 1620;

	public	enum PortraitRaito{
		W3H4,
		W2H3,
		W9H16,
	};
	
	public	enum LandscapeRaito{
		W4H3,
		W3H2,
		W16H9,
	};
	
	public 	enum ScreenResolution{
		VGA_3v4_480x640,
		WVGA_3v5_480x800,
		FWVGA_9v16_480x854,
		QHD_9v16_540x960,
		IPHONE4_2v3_640x960,
        IPHONE5_9v16_640x1136,
		WXGA_9v16_720x1240,
		IPAD_3v4_768x1024,
		FULLHD_9v16_1080x1920,
		UXGA_3v4_1200x1600,
		WFULLHD_9v16_1200x1920, // WUXGA
		IPADretina_3v4_1536x2048,
		WQXGA_5v8_1600x2560,
	};
	
	/// <summary>
	/// These stay null until the first getter runs. Every ScreenResolution member gets an entry in
	/// both tables, so the getters never miss a key for a valid enum value.
	/// </summary>
	private static Dictionary<Aspect.ScreenResolution,int> ResolutionWidth = null;
	private static Dictionary<Aspect.ScreenResolution,int> ResolutionHeight = null;
	private static Dictionary<Aspect.PortraitRaito,float> AspectRaitoPortrait = null;
	private static Dictionary<Aspect.LandscapeRaito,float> AspectRaitoLandscape = null;
	
	//----------------------------------------------------------------
	
	private static void setAspectRaitoParameter(){

		// Landscape values are width divided by height and portrait values are their reciprocals,
		// rounded to three or four digits; for example, W3H2 is 1.5 and W2H3 is 0.667.
		AspectRaitoPortrait = new Dictionary<Aspect.PortraitRaito, float>();
		AspectRaitoLandscape = new Dictionary<Aspect.LandscapeRaito, float>();
		
		AspectRaitoLandscape.Add(Aspect.LandscapeRaito.W4H3, 1.333f);
		AspectRaitoLandscape.Add(Aspect.LandscapeRaito.W3H2, 1.5f);
		AspectRaitoLandscape.Add(Aspect.LandscapeRaito.W16H9, 1.775f);
		
		AspectRaitoPortrait.Add(Aspect.PortraitRaito.W3H4, 0.75f);
		AspectRaitoPortrait.Add(Aspect.PortraitRaito.W2H3, 0.667f);
		AspectRaitoPortrait.Add(Aspect.PortraitRaito.W9H16, 0.563f);
	}
	
	/// <summary>
	/// Both resolution tables are built in one pass, which is why each getter only needs to
	/// null-check its own table. Adding an enum member without adding it here makes the getters
	/// throw KeyNotFoundException for that member.
	/// </summary>
	private static void setResolutionParameter(){
		
		ResolutionWidth = new Dictionary<Aspect.ScreenResolution, int>();
		ResolutionHeight = new Dictionary<Aspect.ScreenResolution, int>();
		
		ResolutionWidth.Add(Aspect.ScreenResolution.VGA_3v4_480x640, 480);
		ResolutionHeight.Add(Aspect.ScreenResolution.VGA_3v4_480x640, 640);
		
		ResolutionWidth.Add(Aspect.ScreenResolution.WVGA_3v5_480x800, 480);
		ResolutionHeight.Add(Aspect.ScreenResolution.WVGA_3v5_480x800, 800);
		
		ResolutionWidth.Add(Aspect.ScreenResolution.FWVGA_9v16_480x854, 480);
		ResolutionHeight.Add(Aspect.ScreenResolution.FWVGA_9v16_480x854, 854);
		
		ResolutionWidth.Add(Aspect.ScreenResolution.QHD_9v16_540x960, 540);
		// This QHD entry reuses the 960 height constant rather than a literal.
		ResolutionHeight.Add(Aspect.ScreenResolution.QHD_9v16_540x960, IPHONE4_DISPLAY_HEIGHT);
		
        ResolutionWidth.Add(Aspect.ScreenResolution.IPHONE4_2v3_640x960, IPHONE4_DISPLAY_WIDTH);
        ResolutionHeight.Add(Aspect.ScreenResolution.IPHONE4_2v3_640x960, IPHONE4_DISPLAY_HEIGHT);

		ResolutionWidth.Add(Aspect.ScreenResolution.IPHONE5_9v16_640x1136, IPHONE5_DISPLAY_WIDTH);
		ResolutionHeight.Add(Aspect.ScreenResolution.IPHONE5_9v16_640x1136, IPHONE5_DISPLAY_HEIGHT);

		ResolutionWidth.Add(Aspect.ScreenResolution.WXGA_9v16_720x1240, 720);
		ResolutionHeight.Add(Aspect.ScreenResolution.WXGA_9v16_720x1240, 1240);
		
		ResolutionWidth.Add(Aspect.ScreenResolution.IPAD_3v4_768x1024, IPAD_DISPLAY_WIDTH);
		ResolutionHeight.Add(Aspect.ScreenResolution.IPAD_3v4_768x1024, IPAD_DISPLAY_HEIGHT);
		
		//1080,1920
		ResolutionWidth.Add(Aspect.ScreenResolution.FULLHD_9v16_1080x1920, FULLHD_DISPLAY_WIDTH);
		ResolutionHeight.Add(Aspect.ScreenResolution.FULLHD_9v16_1080x1920, FULLHD_DISPLAY_HEIGHT);
		
		ResolutionWidth.Add(Aspect.ScreenResolution.UXGA_3v4_1200x1600, 1200);
		ResolutionHeight.Add(Aspect.ScreenResolution.UXGA_3v4_1200x1600, 1600);

		ResolutionWidth.Add(Aspect.ScreenResolution.WFULLHD_9v16_1200x1920, 1200);
		ResolutionHeight.Add(Aspect.ScreenResolution.WFULLHD_9v16_1200x1920, FULLHD_DISPLAY_HEIGHT);
		
		ResolutionWidth.Add(Aspect.ScreenResolution.IPADretina_3v4_1536x2048, IPADret_DISPLAY_WIDTH);
		ResolutionHeight.Add(Aspect.ScreenResolution.IPADretina_3v4_1536x2048, IPADret_DISPLAY_HEIGHT);
		
		ResolutionWidth.Add(Aspect.ScreenResolution.WQXGA_5v8_1600x2560, 1600);
		ResolutionHeight.Add(Aspect.ScreenResolution.WQXGA_5v8_1600x2560, 2560);

	}
	
	
	/// <summary>
	/// The width getter lazily builds both resolution tables, then indexes the table by the enum
	/// value.
	/// </summary>
	public static int getResolutionWidth(Aspect.ScreenResolution sr){
		if (ResolutionWidth == null){
			setResolutionParameter();
		}
		
		return ResolutionWidth[sr];
	}
	
	public static int getResolutionHeight(Aspect.ScreenResolution sr){
		if (ResolutionHeight == null){
			setResolutionParameter();
		}
		
		return ResolutionHeight[sr];
	}
	
	public static float getAspectRaitoPortrait(Aspect.PortraitRaito pr){
		if (AspectRaitoPortrait == null){
			setAspectRaitoParameter();
		}
		
		return AspectRaitoPortrait[pr];
	}
	
	public static float getAspectRaitoLandscape(Aspect.LandscapeRaito lr){
		if (AspectRaitoLandscape == null){
			setAspectRaitoParameter();
		}
		
		return AspectRaitoLandscape[lr];
	}
	
	/// <summary>
	/// The comparison is inclusive and uses the current Screen.width. For example, a 1080-wide
	/// screen counts as over FULLHD_9v16_1080x1920.
	/// </summary>
	public static bool isOverScreenWidth(Aspect.ScreenResolution sr){

		if ( Screen.width >= getResolutionWidth(sr)){
			return true;
		}
		
		return false;
		
	}
	
	public static bool isOverScreenHeight(Aspect.ScreenResolution sr){
		
		if (Screen.height >= getResolutionHeight(sr)){
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns height divided by width, floored at the W3H2 value of 1.5. For example, 768x1024
	/// gives 1.333, which is raised to 1.5, while 1080x1920 gives 1.778 and is returned unchanged.
	/// </summary>
	public static float GetAspectRate() {
		float height = Aspect.getAspectRaitoLandscape(Aspect.LandscapeRaito.W3H2);
		float currentRate = (float)Screen.height / (float)Screen.width;
		if (currentRate < height) {
			currentRate = height;
		}
		
		return currentRate;
	}

	public static bool isOverFULLHDbyWidth(){
		// The Windows standalone player always reports false here, whatever its width is.
		if (Application.platform == RuntimePlatform.WindowsPlayer){
			return false;
		}
        return Aspect.isOverScreenWidth(ScreenResolution.FULLHD_9v16_1080x1920);
	}
		
	public static bool isOverIPADretinabyWidth(){
        return Aspect.isOverScreenWidth(ScreenResolution.IPADretina_3v4_1536x2048);
	}
	
	public static bool isOverIPADbyWidth(){
        return Aspect.isOverScreenWidth(ScreenResolution.IPAD_3v4_768x1024);
	}

    /// <summary>
    /// This is true when the rate reaches the W16H9 value of 1.775. A 640x1136 screen gives exactly
    /// 1.775 and is true; 480x800 gives 1.667 and is false.
    /// </summary>
    public static bool isOverIPHONE5byRate()
    {
        float height = Aspect.getAspectRaitoLandscape(Aspect.LandscapeRaito.W16H9);
        
		if (GetAspectRate() >= height) {
            return true;
        }

        return false;
    }

	/// <summary>
	/// Scales against height 1136 for tall screens and 960 otherwise. For example, 1080x1920 gives
	/// 1920/1136 ≈ 1.690, and 768x1024 gives 1024/960 ≈ 1.067.
	/// </summary>
	public static float GetEnlargeDisplayRate()
	{
        if (Aspect.isOverIPHONE5byRate())
        {
            return (float)Screen.height / (float)getResolutionHeight(Aspect.ScreenResolution.IPHONE5_9v16_640x1136);
        }
        else
        {
            return (float)Screen.height / (float)getResolutionHeight(Aspect.ScreenResolution.IPHONE4_2v3_640x960);
        }
	}

	/// <summary>
	/// A size equal to the maximum is accepted; only a larger size returns false.
	/// </summary>
	public static bool canUseTextureSize(int size)
	{
		if (Aspect.getMaxTextureSize() < size){
			return false;
		}
		
		return true;
	}

	public static int getMaxTextureSize(){
		return SystemInfo.maxTextureSize;
	}

}
