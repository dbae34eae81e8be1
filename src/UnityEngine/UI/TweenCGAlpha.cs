namespace UnityEngine.UI
{
    /// <summary>
    /// A UTweenAlpha for the CanvasGroup it sits on: while enabled it fades the group's alpha, then
    /// turns itself off (DieLog waits for that). ResetToBeginning rewinds it to Form.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class TweenCGAlpha : UTweenAlpha
    {
        public void ResetToBeginning()
        {
            ReSetToStart();
        }

        protected override void SetAlpha(float alpha)
        {
            GetComponent<CanvasGroup>().alpha = alpha;
        }
    }
}
