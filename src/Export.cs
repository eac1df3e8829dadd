namespace TagTool
{
  /// <summary>
  /// Has no members beyond its constructor.
  /// </summary>
  public class Export
  {
    public Export()
    {
    }
	}
}
