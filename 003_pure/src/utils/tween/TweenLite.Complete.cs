namespace pure.utils.tween
{
    public partial class TweenLite<T>
    {
        /// <summary>
        /// OnComplete that keeps the chain typed, as SetDuration and SetEaseType do.
        /// </summary>
        public new TweenLite<T> OnComplete(TweenCallback fn)
        {
            base.OnComplete(fn);
            return this;
        }
    }
}
