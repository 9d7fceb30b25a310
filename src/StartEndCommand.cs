//Purpose of class: the Start and End markers of the timeline; they run as an empty step and keep every other
//block between them
public class StartEndCommand : SyntaxElement
{
	public bool start;

	public StartEndCommand()
	{
	}

	public StartEndCommand(bool start)
	{
		this.start = start;
	}

	public override int getWidthInCellsRecursive()
	{
		return 1;
	}

	public override int getHeightInCellsRecursive()
	{
		return 1;
	}

	public override void insertAtStart(SyntaxElement elementToInsert)
	{
		Keep(elementToInsert);
	}

	public override void insertAtEnd(SyntaxElement elementToInsert)
	{
		Keep(elementToInsert);
	}

	public override void prepend(SyntaxElement elementToInsert)
	{
		Keep(elementToInsert);
	}

	public override void append(SyntaxElement elementToInsert)
	{
		Keep(elementToInsert);
	}

	/// <summary>
	/// Whatever the insert, the element goes after the Start marker or before the End marker.
	/// </summary>
	void Keep(SyntaxElement elementToInsert)
	{
		if (start)
			base.append(elementToInsert);
		else
			base.prepend(elementToInsert);
	}
}
