namespace game.ai.entity.foot
{
    /// <summary>
    /// A shared slot that stays while someone uses it: each Use needs one Release.
    /// </summary>
    public interface IRefCounter
    {
        void Use();

        void Release();
    }
}
