public interface IShareContent
{
    void SetInfo(string avatarUrl, string shareUrl);
}
