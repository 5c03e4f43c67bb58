/*
 * Parses the parameter string as an achievement index, unlocks it through SteamManager only when
 * parsing succeeds, and calls the callback either way.
 */
using UnityEngine;

public class MuxAchievement : MultiplexedAnimation
{
	protected MultiplexedAnimation.Callback mpCallback;
	
    public MuxAchievement():base()
    {
    }

	public override void Execute(string parameters,Transform t,MultiplexedAnimation.Callback callback=null)
	{
		int articleAchievementIndex = 0;
		bool result = int.TryParse(parameters,out articleAchievementIndex);				
		if(result)
		{
			SteamManager.UnlockAchievement(articleAchievementIndex);
		}
        if(callback!=null)
            callback();
	}
}
