/// <summary>
/// Implemented by share tabs such as CopyUrl and SaveQrcode. OnShare performs the tab's own share
/// action.
/// </summary>
public interface IShareListener
{
    void OnShare();
}
