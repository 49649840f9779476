/*
 * The interface sounds AudioManager.PlayDefaultUISound knows by kind. NONE means no default sound
 * (an AudioEmitter then plays its own clip by name); Custom marks a clip given by name.
 */
public enum AudioClipType
{
    NONE,
    Custom,
    DefaultButton,
    DefaultClick,
    DefaultCloseButton,
    DefaultWindowOpen,
    DefaultWindowClose,
    LoadingWindowOpen,
    LoadingWindowClose,
    AppearObject,
    AppearRoads,
    ApprearPlants,
    GirlHmm,
    GirlJoy,
    GirlSad,
    Coin
}
