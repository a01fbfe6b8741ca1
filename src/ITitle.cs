/// <summary>
/// Marker for pages that send the "settitle" message (PageBase, PageMain).
/// </summary>
public interface ITitle
{
}
