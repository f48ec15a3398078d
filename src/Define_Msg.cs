using Random = UnityEngine.Random;

public enum CHAT_CHANNEL_TYPE
{
    CHANNEL,				//!< 채널 (홈 or 전투)
    CHANNEL_NOTIC,			//!< 채널 중요 메시지
}

/// <summary>
/// Values follow declaration order from 0, so inserting a member renumbers every member after it.
/// </summary>
public enum CHAT_VIEW_TYPE
{
    MY_MOTIC,				//!< 자기 중요 메시지
    CHANNEL,				//!< 채널 
    PRIVATE,				//!< 귓속말
    NOTIC,					//!< 시스템 중요 메시지
}

public enum CHAT_MESSAGE_TYPE
{
    CHAT,
    PRIVATE,				//!< 귓속말
    NOTIC,					//!< 시스템 중요 메시지
}
