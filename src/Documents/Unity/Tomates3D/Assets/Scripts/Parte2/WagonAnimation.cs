/*
 * Plays the metro wagon ride between levels while showing one random phrase. RunWagonAnimation
 * pushes an input lock and chains sounds: the door opening calls PuertaAbierta, and the door
 * closing calls PuertaCerrada, which enables the wagon camera, starts the door shake and sprite A,
 * and displays the phrase. Each sprite's animation event starts the next sprite: A to B, B to the
 * looping C (played twice), then C and B2, then A2. Completion handlers hide finished sprites.
 * EndCoroutine finally fades out and calls the level callback; a left click at any time jumps to
 * Skip, which ends the ride sooner.
 */
using UnityEngine;
using System.Collections;

public class WagonAnimation : MonoBehaviour {
    public tk2dAnimatedSprite mSpriteA = null;
    public tk2dAnimatedSprite mSpriteB = null;
    public tk2dAnimatedSprite mSpriteCBucle = null;
    public tk2dAnimatedSprite mSpriteC = null;
    public tk2dAnimatedSprite mSpriteB2 = null;
    public tk2dAnimatedSprite mSpriteA2 = null;
    public tk2dTextMesh mText = null;

    /// <summary>
    /// Held from RunWagonAnimation until Skip or EndMethod uses it.
    /// </summary>
    private WagonAnimation.LoadLevelCallback mvCallback = null;
    private int mvCurrentIndex = 0;
    private Camera mvWagonCamera = null;
    /// <summary>
    /// False during the first pass of the looping C clip. CBucleCompleteDelegate sets it and acts
    /// only on the second completion.
    /// </summary>
    private bool mvPlayedCBucle = false;

    private WagonDoorShake mvShake = null;
    /// <summary>
    /// Id ranges for the two phrase groups. The used-phrase history is saved separately for each
    /// group.
    /// </summary>
    public int mGroupAStart = 110046876;
    public int mGroupAEnd = 110046893;
    public int mPhraseToAvoidUntilChapter3 = 110046878;
    public int mGroupBStart = 110046894;
    public int mGroupBEnd = 110046915;

    public float mDoorOpenTime = 1.0f;

    /// <summary>
    /// Filled by DialogAction.CutPhrases when a phrase must be cut. mChunkIndex is the next chunk
    /// to show.
    /// </summary>
    private string[] mChunks = null;
    private float[] mChunkTimes = null;
    private int mChunkIndex = 0;
    
    void Awake (){
        // Stays disabled so Update ignores clicks until RunWagonAnimation enables it.
        this.enabled = false;
        mvWagonCamera = GameObject.FindGameObjectWithTag("WagonCamera").camera;
        mvShake = (WagonDoorShake) FindObjectOfType(typeof(WagonDoorShake));
    }

    void Update(){
        // A left click during the ride stops every running coroutine of this component, including
        // pending fades, and ends the ride through Skip.
        if(InputManager.IsLeftButtonPressed(InputManager.LOCK_ACTION)){
            StopAllCoroutines();
            StartCoroutine("Skip");
        }
    }

    IEnumerator Skip(){
        this.enabled = false;
        StartCoroutine("FadeText", false);
        // The callback is copied and cleared before the delay. EndMethod checks for null, so it
        // cannot invoke the callback or pop input a second time.
        WagonAnimation.LoadLevelCallback callback = mvCallback;
        mvCallback = null;
        SecondaryCamera.sInstance.FadeOut(0.5f, null);
        yield return new WaitForSeconds(0.5f);
        // Pops the lock pushed in RunWagonAnimation before handing control to the callback.
        InputManager.Pop();
        callback();
    }

    public void RunWagonAnimation (WagonAnimation.LoadLevelCallback callback){
        this.enabled = true;
        mvCallback = callback;
        InputManager.Push(InputManager.LOCK_ACTION);
        // The ride itself starts from this sound's completion callback, not from this method.
        SoundReference.Play("MetroAbrir", PuertaAbierta);
        
        SecondaryCamera.sInstance.FadeOut(0.5f, null);
    }
    
    public void PuertaAbierta(){
        SoundReference.Play("MetroCerrar", PuertaCerrada);
    }

    public void PuertaCerrada(){
        SoundReference.Play("MetroArranca");
        mvWagonCamera.enabled = true;
        mSpriteA.animationCompleteDelegate=ACompleteDelegate;
        mSpriteA.animationEventDelegate=AEventDelegate;
        mSpriteA.Play();
        mvShake.Run();
        SecondaryCamera.sInstance.FadeIn(0.5f, null);
        string tmpFrase = XMLTextReader.GetPhrase(this.GetRandomPhrase()).mText;
        // Phrases that must be cut are split into chunks (8 is passed to CutPhrases) and shown one
        // by one by FadeChunks. Other phrases are shown whole and faded in.
        if (DialogAction.MustBeCut(tmpFrase)) {
            DialogAction.CutPhrases( tmpFrase , 8f , ref mChunks , ref mChunkTimes);
            RatioCorrection(mText, mText.GetMeshDimensionsForString(mChunks[0]));
            
            mText.text = mChunks[0];
            mChunkIndex = 1;
            mText.Commit();
            StartCoroutine("FadeChunks");
        }
        else{
            RatioCorrection(mText, mText.GetMeshDimensionsForString(tmpFrase));
            
            mText.text = tmpFrase;
            mText.Commit();
            StartCoroutine("FadeText", new Vector2(1, -1));
        }
    }
    
    public void RatioCorrection(tk2dTextMesh textMesh, Vector2 dimensions){
        // Screens whose aspect is within 0.01 of 2.383838 are left untouched. Any other aspect
        // rescales the wagon camera and moves and scales the text.
        float r = (float)Screen.width/(float)Screen.height;
        
        if(Mathf.Abs(r - 2.383838f) < 0.01f){
            return;
        }
        
        Debug.Log(Mathf.Abs(r - 2.383838f));
        
        // The wagon camera's current orthographic size is multiplied by Camera2D's base-to-design
        // ratio, so each call scales it again.
        float ratio = Camera2D.sInstance.mBaseOrthoSize/Camera2D.sInstance.mDesignOrtographicSize;
        
        //with a width taller than 16:9, fits horizonally instead of vertically
        float nOrtographicSize = ratio * mvWagonCamera.orthographicSize;
        
        mvWagonCamera.orthographicSize = nOrtographicSize;

		// width is the design size times the reference aspect, and height is that width divided by
		// the wagon camera's aspect. The text moves up by half of how much height exceeds the
		// design size.
		float width = Camera2D.sInstance.mDesignOrtographicSize*2.383838f;
		float height = width*(1/mvWagonCamera.aspect);
        textMesh.transform.position += new Vector3(0, (height-Camera2D.sInstance.mDesignOrtographicSize)*0.5f, 0);
        
        
        // Scale text to design width (ortographic size) if needed
        float actualWidth = SecondaryCamera.sInstance.camera.orthographicSize * SecondaryCamera.sInstance.camera.aspect;
        // The text's x scale is multiplied by the secondary camera's orthographic size times its
        // aspect, divided by width. The result is applied to both x and y, with z set to 1.
        float textScale = textMesh.transform.localScale.x * (actualWidth/width);
        textMesh.transform.localScale = new Vector3(textScale, textScale, 1);
    }

    /// <summary>
    /// Sprite A's first animation event starts sprite B, then unhooks itself so later events on A
    /// do nothing.
    /// </summary>
    public void AEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr){

        mSpriteA.animationEventDelegate=null;
        mSpriteB.Play();
        mSpriteB.animationCompleteDelegate=BCompleteDelegate;
        mSpriteB.animationEventDelegate=BEventDelegate;
    }

    /// <summary>
    /// Completion handlers in this chain only hide their sprite and unhook themselves.
    /// </summary>
    public void ACompleteDelegate(tk2dAnimatedSprite sprite, int id){
        mSpriteA.animationCompleteDelegate = null;
        mSpriteA.renderer.enabled = false;
    }

    public void BEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr){

        mSpriteB.animationEventDelegate=null;
        mSpriteCBucle.Play();
        mSpriteCBucle.animationCompleteDelegate=CBucleCompleteDelegate;
        mSpriteCBucle.animationEventDelegate=CBucleEventDelegate;
    }
    
    protected int GetRandomPhrase(){
        // r runs from 0 to 99. The values 0–5 and 60–75 (22 of 100) pick group B, and the other 78
        // pick group A.
        int r = Random.Range(0, 100);
        if(r <= 5 || (r >= 60 && r <= 75)){
            return GetValidPhrase(false);
        }
        return GetValidPhrase(true);
    }
    
    protected int GetValidPhrase(bool groupA){        
        // Recently shown ids for the group, read from the save data.
        int[] usedPhrases = this.GetUsedPhrases(groupA);
        
        int r = 0;
        if(groupA){
            // Random.Range with ints excludes the upper bound, so the End id is reached only
            // through GetNext.
            r = Random.Range(mGroupAStart, mGroupAEnd);
        }
        else{
            r = Random.Range(mGroupBStart, mGroupBEnd);
        }
        
        // If the draw hits a recent id, GetNext substitutes the next unused id above it, wrapping
        // round to the start of the range.
        for(int i = 0; i < usedPhrases.Length; i++){
            if(r == usedPhrases[i]){
                r = this.GetNext(groupA, i, r, usedPhrases);
                break;
            }
        }
        
        // The avoided phrase is drawn again, recursively, while GameData.GetMondayNumber() is
        // below 3.
        if (groupA && this.mPhraseToAvoidUntilChapter3 == r && GameData.GetMondayNumber() < 3) {
            r = this.GetValidPhrase(groupA);
        }
        
        this.SaveUsedPhrases(groupA, r, usedPhrases);
        
        return r;
    }
    
    /// <summary>
    /// Scans from avoidValue+1 up to end, then from start up to avoidValue-1, returning the first
    /// id not in phrases. E.g. with range 10–12, history {11, 12} and avoidValue 12, the first loop
    /// is empty and the second returns 10. If every id is in the history, avoidValue is returned
    /// unchanged.
    /// </summary>
    protected int GetNext(bool groupA, int index, int avoidValue, int[] phrases){
        int start = groupA ? mGroupAStart : mGroupBStart;
        int end = groupA ? mGroupAEnd : mGroupBEnd;
        
        for(int i = avoidValue + 1; i <= end; i++){
            if(!this.PhrasesContains(i, phrases)){
                return i;
            }
        }
        
        for(int i = start; i < avoidValue; i++){
            if(!this.PhrasesContains(i, phrases)){
                return i;
            }
        }
        
        return avoidValue;
    }
    
    protected bool PhrasesContains(int idValue, int[] phrases){
        for(int i = 0; i < phrases.Length; i++){
            if(phrases[i] == idValue){
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// The history is a space-separated list of ids, and a missing key gives an empty array.
    /// int.Parse throws on any entry that is not an integer.
    /// </summary>
    protected int[] GetUsedPhrases(bool groupA){
        string phrasesPath = this.GetGroupString(groupA);
        if (!SaveGameManager.ContainsKey(phrasesPath)) {
            return new int[0];
        }
        string tmpString = SaveGameManager.GetString(phrasesPath);
        string[] tmpStrArray = tmpString.Split(' ');
        int[] result = new int[tmpStrArray.Length];
        
        for(int i = 0; i < result.Length; i++){
            result[i] = int.Parse(tmpStrArray[i]);
        }
        
        return result;
    }
    
    protected string GetGroupString(bool groupA){
        if(groupA){
            return "GroupAPhrases";
        }
        
        return "GroupBPhrases";
    }
    
    /// <summary>
    /// Keeps at most the last two stored ids plus the new one. E.g. history "5 6 7" with newValue 8
    /// starts at index 1 and saves "6 7 8"; an empty history saves just the new id.
    /// </summary>
    protected void SaveUsedPhrases(bool groupA, int newValue, int[] usedOnes){ 
        string saveString = string.Empty;
        if(usedOnes.Length == 0){
            saveString = newValue.ToString();
        }
        else{
            for(int i = usedOnes.Length - 2 > 0 ? usedOnes.Length - 2 : 0; i < usedOnes.Length; i++){
                saveString += usedOnes[i].ToString() + " ";
            }
            saveString += newValue.ToString();
        }
        SaveGameManager.SetString(GetGroupString(groupA), saveString);
    }

    /// <summary>
    /// Shows the first chunk and waits its time. For each later chunk it starts a fade-out at speed
    /// 3 and, in the same frame, a fade-in with the new text, then waits that chunk's time. The
    /// loop stops early when there are fewer times than chunks.
    /// </summary>
    IEnumerator FadeChunks () {
        StartCoroutine("FadeText", new Vector2(1, -1));
        yield return new WaitForSeconds( mChunkTimes[0] );
        while(mChunkIndex < mChunks.Length){
            StartCoroutine("FadeText", new Vector2(0, 3));
            mText.text = mChunks[mChunkIndex];
            mText.Commit();
            StartCoroutine("FadeText", new Vector2(1, -1));
            if( mChunkIndex >= mChunkTimes.Length ){
                break;
            }
            yield return new WaitForSeconds( mChunkTimes[ mChunkIndex ] );
            mChunkIndex++;
        }
    }

    IEnumerator FadeText (Vector2 p) {
        // A p.x of 1 fades in; any other value fades out.
        bool fadeIn = p.x == 1.0f;
        Color c = mText.renderer.material.color;

        if (fadeIn) {
            while (c.a < 1f) {
                // Alpha rises 0.5 per second, so a fade-in from 0 takes 2 s.
                c.a += Time.deltaTime * 0.5f;
                if( c.a > 1f ){
                    c.a = 1f;
                }
                mText.renderer.material.color = c;
                yield return null;
            }
        }
        else {
            // Fade-out speed is p.y when it is positive. Otherwise it is 0.5 per second while the
            // component is enabled, or 2 per second once it has been disabled, as Skip does.
            float speed = enabled ? 0.5f : 2;
            if( p.y > 0 ){
                speed = p.y;
            }
            while (c.a > 0f) {
                c.a -= Time.deltaTime * speed;
                if( c.a < 0f ){
                    c.a = 0f;
                }
                mText.renderer.material.color = c;
                yield return null;
            }
        }
    }
    
    public void BCompleteDelegate(tk2dAnimatedSprite sprite, int id){
        mSpriteB.animationCompleteDelegate = null;
        mSpriteB.renderer.enabled = false;
    }
    
    public void CBucleEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr){
        // The "fundido" event starts CBucleFade only on the loop's first pass. Once mvPlayedCBucle
        // is set, the next event just unhooks this handler.
        if(mvPlayedCBucle){
            mSpriteCBucle.animationEventDelegate = null;
        }
        else if(frame.eventInfo == "fundido"){
            StartCoroutine("CBucleFade");
        }
    }
    
    public void CBucleCompleteDelegate(tk2dAnimatedSprite sprite, int id){
        // The first completion only sets the flag. The second hides the loop, fades the text out
        // and starts C and B2.
        if(!mvPlayedCBucle){
            mvPlayedCBucle = true;
            return;
        }

        mSpriteCBucle.animationCompleteDelegate = null;
        mSpriteCBucle.renderer.enabled = false;
        StartCoroutine("FadeText", new Vector2(0, -1));
        
        mSpriteC.Play();
        mSpriteB2.Play();
        mSpriteB2.animationCompleteDelegate=B2BucleCompleteDelegate;
        mSpriteB2.animationEventDelegate=B2BucleEventDelegate;
    }
    
    /// <summary>
    /// Covers the switch to the "VagonCBucle2" clip with a 0.5 s fade-out, the brake sound and a 1
    /// s wait, then fades back in over 2 s.
    /// </summary>
    IEnumerator CBucleFade(){
        SecondaryCamera.sInstance.FadeOut(0.5f, null);
        SoundReference.Play("MetroFrena");
        yield return new WaitForSeconds(1f);
        mSpriteCBucle.Play("VagonCBucle2");
        SecondaryCamera.sInstance.FadeIn(2.0f, null);
    }
    
    public void CEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr){
        mSpriteC.animationEventDelegate = null;
    }
    
    public void CCompleteDelegate(tk2dAnimatedSprite sprite, int id){
        mSpriteC.animationCompleteDelegate = null;
        mSpriteC.renderer.enabled = false;
    }
    
    
    public void B2BucleEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr){
        // B2's first event starts the final A2 animation and the 2.5 s countdown to the end.
        mSpriteB2.animationEventDelegate = null;
        mSpriteA2.Play();
        StartCoroutine("EndCoroutine");
    }
    
    public void B2BucleCompleteDelegate(tk2dAnimatedSprite sprite, int id){
        mSpriteB2.animationCompleteDelegate = null;
        mSpriteB2.renderer.enabled = false;
    }
    
    IEnumerator EndCoroutine(){
        yield return new WaitForSeconds(2.5f);
        SecondaryCamera.sInstance.FadeOut(0.5f, null);
        // The door-opening sound's completion calls EndMethod.
        SoundReference.Play("MetroAbrir", EndMethod);
    }

    public void EndMethod(){
        // Null after Skip, so a late call here neither calls back nor pops input again.
        if(mvCallback != null){
            mvCallback();
            InputManager.Pop();
        }
    }
    
    /// <summary>
    /// Signature of the callback that runs when the ride ends or is skipped.
    /// </summary>
    public delegate void LoadLevelCallback();
}
