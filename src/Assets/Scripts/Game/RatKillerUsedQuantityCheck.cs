/*
 * The first run only sets mataratasUsado; any later run drops object 284. The callback always
 * runs.
 */
using UnityEngine;

public class RatKillerUsedQuantityCheck : MonoBehaviour {
	public void RunRatKillerUsedQuantityCheck(MessageInfo.MessageParameters parameters) {
		if(GameData.IsSetVariable("mataratasUsado")) {
			Inventory.GetInstance().DropObject(284);
		} else {
			GameData.SetVariable("mataratasUsado");
		}
		parameters.mCallback();
	}
}
