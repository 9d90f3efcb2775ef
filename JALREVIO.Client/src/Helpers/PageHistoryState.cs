/*
 * Keeps visited pages on a stack. Going back pops both the current and the previous entry and
 * returns the previous one; with fewer than two entries it returns "/" and pops nothing.
 */
namespace JALREVIO.Client.Helpers;

public class PageHistoryState
{
    private Stack<string> urlHistory;

	public PageHistoryState()
	{
        urlHistory = new Stack<string>();
	}

    public void SetCurrentPage(string pageName)
    {
        urlHistory.Push(pageName);
    }

    public string GetPreviousPage()
    {
        if (urlHistory.Count > 1)
        {
            urlHistory.Pop(); // current page
            return urlHistory.Pop(); // previuos page
        }
        else
        {
            return "/";
        }
    }
}
