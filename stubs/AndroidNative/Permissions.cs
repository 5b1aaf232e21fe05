// Stands in for the Android Native plug-in's runtime permissions: granted or not from GAME_PERMISSIONS (granted|denied, default granted), the rationale flag from GAME_PERMISSION_RATIONALE (true|false, default true), the player's answer to a request from GAME_PERMISSION_REQUEST (granted|denied, default granted).
using System;
using System.Collections.Generic;

public enum AN_Permission
{
	GET_ACCOUNTS,
	READ_EXTERNAL_STORAGE,
	WRITE_EXTERNAL_STORAGE,
}

public enum AN_PermissionState
{
	PermissionGranted,
	PermissionDenied,
}

public class AN_GrantPermissionsResult
{
	public Dictionary<AN_Permission, AN_PermissionState> RequestedPermissionsState = new Dictionary<AN_Permission, AN_PermissionState>();
}

public class PermissionsManager
{
	public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted;

	public static bool IsPermissionGranted(AN_Permission permission)
	{
		return Environment.GetEnvironmentVariable("GAME_PERMISSIONS") != "denied";
	}

	public static bool ShouldShowRequestPermission(AN_Permission permission)
	{
		return Environment.GetEnvironmentVariable("GAME_PERMISSION_RATIONALE") != "false";
	}

	public static void RequestPermissions(params AN_Permission[] permissions)
	{
		AN_GrantPermissionsResult result = new AN_GrantPermissionsResult();
		AN_PermissionState answer = Environment.GetEnvironmentVariable("GAME_PERMISSION_REQUEST") == "denied" ? AN_PermissionState.PermissionDenied : AN_PermissionState.PermissionGranted;
		foreach (AN_Permission permission in permissions)
			result.RequestedPermissionsState[permission] = answer;
		if (ActionPermissionsRequestCompleted != null)
			ActionPermissionsRequestCompleted(result);
	}
}
