// Stand-in for the iBeacon plug-in's Beacon: one beacon seen by a scan.
public class Beacon
{
	public string UUID;
	public int major;
	public int minor;

	public Beacon(string strUUID, int nMajor, int nMinor)
	{
		UUID = strUUID;
		major = nMajor;
		minor = nMinor;
	}
}
