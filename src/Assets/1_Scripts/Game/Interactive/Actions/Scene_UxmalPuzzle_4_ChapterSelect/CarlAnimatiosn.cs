using UnityEngine;

// Token: 0x02000B4E RID: 2894
public class CarlAnimatiosn : MonoBehaviour
{
	// Token: 0x04003C4C RID: 15436
	public int mBookNotReadEventID;

	// Token: 0x04003C4D RID: 15437
	public int mBookReadEventID;

	// Token: 0x04003C4E RID: 15438
	private MultiplexedAnimation.Callback mvCallback;

	// Token: 0x06003F13 RID: 16147 RVA: 0x001C20D8 File Offset: 0x001C04D8
	public void RunWormCheck(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		if (GameData.IsSetVariable("LibroExplosivosLeido_6"))
		{
			Persistence.GetEvent(this.mBookReadEventID).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(this.BookReadEventCallback), null);
		}
		else
		{
			Persistence.GetEvent(this.mBookNotReadEventID).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(this.BookNotReadEventCallback), null);
		}
	}

	// Token: 0x06003F14 RID: 16148 RVA: 0x001C2142 File Offset: 0x001C0542
	public void BookReadEventCallback(bool canceled)
	{
		this.mvCallback();
	}

	// Token: 0x06003F15 RID: 16149 RVA: 0x001C2142 File Offset: 0x001C0542
	public void BookNotReadEventCallback(bool canceled)
	{
		this.mvCallback();
	}
}
