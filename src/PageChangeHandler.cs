/// <summary>
/// Delegate for page-change notifications carrying the sender and the page index.
/// </summary>
public delegate void PageChangeHandler(object send, int nPageIndex);
