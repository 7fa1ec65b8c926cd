/// <summary>
/// The app's settings, as read from Resources/appConfig by AppConfigController.
/// </summary>
public class AppConfig
{
	/// <summary>
	/// XmlSerializer fills these public fields by element name, so renaming a field stops it being
	/// read from the config XML. A missing element leaves its field null, with no error.
	/// </summary>
	public string bundleID;
	public string version;
	public string facebookID;
	public string facebookSecret;
	public string facebookNamespace;
	public string googleGameServicesID;
	public string privacyPolicyLink;
	public string quitAppTitle;
	public string quitAppDesc1;
	public string quitAppDesc2;
	public string quitAppConfirmText;
	public string quitAppCancelText;
	public string facebookPostPicPath;
	public string facebookPostName;
	public string facebookPostLinkToImage;
	public string reviewAppTitle;
	public string reviewAppDesc;
}
