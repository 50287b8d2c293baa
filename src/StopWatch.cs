/*
 * Measures elapsed time: Reset starts counting, Peek gives the milliseconds since then.
 */
public class StopWatch
{
	private System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

	public void Reset()
	{
		sw.Reset();
		sw.Start();
	}

	public long Peek()
	{
		return sw.ElapsedMilliseconds;
	}
}
