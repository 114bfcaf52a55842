internal sealed partial class ScoreCalculator
{
	private readonly int lat;
	private int latestLargestId;
	private int latestSmallestId;
	public ScoreCalculator(int rowCount, int colCount) {
		// For example, 2 rows and 3 columns give 38·2 + 9·3 = 103.
		this.lat = 38 * rowCount + 9 * colCount;
	}
	public int ScoreFor(CellKind letter)
	{
		// Kinds 2 to 6 score 10 plus what sfz returns; unlisted values score 0.
		switch ((int)letter)
		{
			case 1:
				return 5;
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
				return 10 + sfz(letter, 75);
			case 7:
				return 85;
			case 8:
				return 90;
		}

		return 0;
	}
	public void RecordHit()
	{
		// The hit and miss counters only grow.
		latestLargestId++;
	}
	public void RecordMiss()
	{
		latestSmallestId++;
	}
}
