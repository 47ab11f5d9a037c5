using System;
using UnityEngine;

/// <summary>
/// A friend's profile picture as KakaoThumbnailManager keeps it: the default picture until the one
/// at strPath has been downloaded. A struct, so the manager stores a changed copy back.
/// </summary>
public struct KAKAOTHUMBNAIL
{
	public long			lUserID;
	public string		strPath;
	public Texture2D	lpThumbnailImg;
	public DateTime		rLoadTime;		// UTC time of the download

	public KAKAOTHUMBNAIL(long lUserIDParam, string strPathParam, Texture2D lpImgParam, DateTime rLoadTimeParam)
	{
		lUserID			= lUserIDParam;
		strPath			= strPathParam;
		lpThumbnailImg	= lpImgParam;
		rLoadTime		= rLoadTimeParam;
	}
}
