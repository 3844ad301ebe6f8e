public class Settings
{

    public const string LAYERSTR_CHARACTER          = "Character";
    public const string LAYERSTR_WORLD              = "World";
    public const string LAYERSTR_GLASS              = "Glass";
    public const string LAYERSTR_IGNORERAY          = "Ignore Raycast";

    // Layer Masks
    public const int LAYERMASK_WORLD_ONLY           = 1 << 8;
    /// <summary>
    /// Each mask sets the bit of its layer number, e.g. 1 &lt;&lt; 9 = 512 for layer 9. These must
    /// match the project's layer order.
    /// </summary>
    public const int LAYERMASK_CHARACTER_ONLY       = 1 << 9;
    public const int LAYERMASK_OBJECTBLOCKER_ONLY   = 1 << 11;
    public const int LAYERMASK_GLASS_ONLY           = 1 << 14;
    /// <summary>
    /// World plus Glass: 256 | 16384 = 16640.
    /// </summary>
    public const int LAYERMASK_PATHBLOCKER          = (1 << 8) | (1 << 14);

    // In degeres, less than this angle no more rotation
    public const float LOOKAT_ANGLE_THRESHOLD       = 1f;
    // In degrees, greater than this (i.e. facing opposite) need to rotate
    public const float DIRECTIONAL_ANGLE_THRESHOLD  = 90f;
    // In units, the distance between true pos and target pos for snapping to occur
    public const float SNAP_THRESHOLD               = 0.05f;
    public const float CAM_DEFAULT_HEIGHT           = 15f;
    // in seconds
    public const float DEATH_SEQUENCE_DURATION      = 4f;
    // Time scale when echoing shadows
    public const float SHADOW_ECHO_TIMESCALE        = 0.2f;
    public const float MOVE_SCALE_DOWN_PENALTY      = 0.2f;
    public const float SHADOWMESH_HEIGHT            = 0.1f;
    // If call ScreenFadeOut/In without duration, this will be used
    public const float DEFAULT_SCREEN_FADE_DURATION = 1f;
    /// <summary>
    /// 16:9, i.e. 16 / 9 ≈ 1.778.
    /// </summary>
    public const float DEFAULT_ASPECT_RATIO         = 1.778f;

    public const float RELOAD_BLACKOUT_DURATION     = 1.5f;

    public const float AUDIOLISTENER_DEFAULT        = 1f;
}
