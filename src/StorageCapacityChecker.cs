/*
 * Reports free space in whole megabytes at the app's persistent data path through Android StatFs,
 * and long.MaxValue on any other platform.
 */
using UnityEngine;

public class StorageCapacityChecker {

	public static long GetAvailableStorage()
	{
		return GetAvailableStorageAndroid();
	}

	/**
	 * Gets the total available space via StatFS.
	 * @return A long number with the available space in megabytes.
	 */
	private static long GetAvailableStorageAndroid()
	{
		if(Application.platform==RuntimePlatform.Android)
		{
			AndroidJavaObject statFs		= new AndroidJavaObject("android.os.StatFs", Application.persistentDataPath);
			AndroidJavaObject buildVersion	= new AndroidJavaObject("android.os.Build$VERSION");
			int sdkVersion					= buildVersion.GetStatic<int>("SDK_INT");

			long bytesAvailable, megAvailable;
			// SDK 18 and later use the long getters; older versions only have the int getters.
			if (sdkVersion >= 18)
			{
				bytesAvailable = statFs.Call<long>("getAvailableBlocksLong") * statFs.Call<long>("getBlockSizeLong");
				// Integer division by 1048576 (2^20) rounds down. Example: 1,572,864 bytes → 1.
				megAvailable = bytesAvailable / 1048576;
			}
			else
			{
				var availableBlocks	= statFs.Call<int>("getAvailableBlocks");
				long blockSizeVal	= statFs.Call<int>("getBlockSize");
				// Casting to long before multiplying keeps large block counts from overflowing
				// int.
				bytesAvailable = (long)availableBlocks * blockSizeVal;
				megAvailable = bytesAvailable / 1048576;
			}

			return megAvailable;
		}
		return long.MaxValue; // Fake unlimited space
	}
}
