namespace Telrarex.Entities
{
    /// <summary>
    /// Text part of an older object's style: the text height the style prescribes, before the object's scale.
    /// </summary>
    public interface ITextualSubStyle
    {
        double TextHeight { get; }
    }
}
