using UnityEngine;

namespace ResUpdate
{
	/// <summary>
	/// 更新状态ID
	/// </summary>
	internal enum UpdateStateType
	{
		/// <summary>
		/// The order of the values sets their numbers. The states are cast to int for
		/// GotoBrotherState, so reordering them changes the ids.
		/// </summary>
		UST_INVALID = -1,
		UST_MAIN,       //主状态
		UST_READY,      //启动准备
		UST_VERSION_VERIFY, //版本验证
		UST_RESUPDATE,  //资源更新
		UST_RESTART,    //更新需要重启
		UST_FINISH,     //更新完成   
		UST_RESUPDATE_HOTUPDATE, //资源热更的子状态
		UST_RESUPDATE_PACKAGEUPDATE, //安装包更新的子状态
	}

	/// <summary>
	/// 后台预加载，消息列表
	/// </summary>
	internal enum DgMsgID
	{
		DgMsg_LOGO_FINISH, //启动界面结束

		DgMsg_COPY_SECOND_TO_FIRST, //进度指令
		DgMsg_CLEAN_FIRST_CACHE, //进度指令
		DgMsg_CLEAN_SECOND_CACHE, //进度指令
		DgMsg_CLEAN_THIRD_CACHE, //进度指令

		DgMsg_SET_UI_VERNUM, //设置显示版本号

		DgMsg_UPDATE_DOWNLOAD_ERROR, //通用进度提示

		DgMsg_DOWNLOAD_VERSION_RETRY,//从Verision继续尝试下载
		DgMsg_DOWNLOAD_RESOURCELIST_RETRY,//从ResourceList继续尝试下载

		DgMsg_NOTICE_NOWIFI,//提醒没有wifi
		DgMsg_HOTUPDATE_DOWNLOAD_START,

		DgMsg_HOTUPDATE_FILE_BEGAIN,
		DgMsg_HOTUPDATE_FILE_SPEED,//下载速度
		DgMsg_HOTUPDATE_FILE_END,//单文件结束
		DgMsg_HOTUPDATE_FILE_RETRY,//重试

		DgMsg_HOTUPDATE_RELOAD,	//需求重新加载

		DgMsg_NOTICE_PACKAGEUPDATE,//提醒安装包有更新

		DgMsg_PACKUPDATE_DOWNLOAD_START,
		DgMsg_PACKUPDATE_DOWNLOADING,//下载进度
		DgMsg_PACKUPDATE_DOWNLOAD_END,//下载完成
		DgMsg_PACKUPDATE_DOWNLOAD_FAIL,//下载失败

		DgMsg_UPDATE_FINISH, //进度指令
		DgMsg_PROCESS_END,
	}

	/// <summary>
	/// 联网情况
	/// </summary>
	internal enum NoticeType
	{
		None,
		NoNet,
		NoWifiNet,
		ReLoad,
	}

	/// <summary>
	/// HTTP下载的结果
	/// </summary>
	internal enum HttpDownloadResult
	{
		NetworkError,	//联网不上
		OK,	//下载完成
	}

    public enum eDownLoadError
	{
		ResFile,
		VersionFile,
		ResListFile,
		PackageFile,
		
	}

	internal enum UpdateType
	{
		NULL,//无更新
		PACKAGE,//在线更新
		RESOURCE,//资源更新
	}

	/// <summary>
	/// 游戏国家
	/// </summary>
	public enum eNation
	{
		CN,
		SEA,
		IGS,
	}
}
