// Stand-in for the iBeacon plug-in's Beacon: one beacon seen by a scan.
public class Beacon
{
	public string UUID;
	public int major;
	public int minor;
	public int range;
	public double accuracy;

	public Beacon(string strUUID, int nMajor, int nMinor, int nRange, double dAccuracy)
	{
		UUID = strUUID;
		major = nMajor;
		minor = nMinor;
		range = nRange;
		accuracy = dAccuracy;
	}
}
