/// <summary>
/// On enable, adopts a child ProfileCanvas as billboard, nickname text and avatar image, then calls
/// the base so that canvas is shown.
/// </summary>
public class ProfileHolderV2 : ProfileHolder
{
	private ProfileCanvas profileCanvas;

	protected override void OnEnable ()
	{
        profileCanvas = GetComponentInChildren<ProfileCanvas>();
        if (profileCanvas)
        {
            this.billboardCanvas = profileCanvas;
            this.nicknameText = profileCanvas.nickname;
            this.avatarImage = profileCanvas.icon;
        }

        base.OnEnable();
    }
}
