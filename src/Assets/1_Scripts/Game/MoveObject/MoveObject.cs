using System;
using System.Collections;
using UnityEngine;

// Token: 0x0200039E RID: 926
public class MoveObject : MonoBehaviour
{
	// Token: 0x04002180 RID: 8576
	public float mSpeed = 3f;

	// Token: 0x04002181 RID: 8577
	public Vector3 mDestination = Vector3.zero;

	// Token: 0x04002182 RID: 8578
	public float mMaxDistanceToTarget = 10f;

	// Token: 0x04002183 RID: 8579
	private MoveObject.EndCallback mvCallback;

	// Token: 0x020007E6 RID: 2022
	// Token: 0x060038BD RID: 14525
	public delegate void EndCallback();

	// Token: 0x060038BF RID: 14527 RVA: 0x001A8BD8 File Offset: 0x001A6FD8
	public float Move(MoveObject.EndCallback callback)
	{
		this.mvCallback = callback;
		this.mDestination.z = base.transform.position.z;
		base.StartCoroutine("MoveCoroutine");
		return Vector3.Distance(this.mDestination, base.transform.position) / this.mSpeed;
	}

	// Token: 0x060038C0 RID: 14528 RVA: 0x001A8C30 File Offset: 0x001A7030
	private IEnumerator MoveCoroutine()
	{
		Vector3 direction = this.mDestination - base.transform.position;
		direction.Normalize();
		while (Vector3.SqrMagnitude(base.transform.position - this.mDestination) > this.mMaxDistanceToTarget)
		{
			base.transform.position += direction * this.mSpeed * Time.deltaTime;
			yield return null;
		}
		if (this.mvCallback != null)
		{
			this.mvCallback();
			this.mvCallback = null;
		}
		yield break;
	}

	// Token: 0x060038C1 RID: 14529 RVA: 0x001A8C4B File Offset: 0x001A704B
	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine(base.transform.position, this.mDestination);
		Gizmos.DrawWireCube(this.mDestination, new Vector3(50f, 50f, 50f));
	}
}
