/// <summary>
/// Declares log severity levels in ascending order, so SUPPRESS is implicitly zero and ASSERT is
/// six.
/// </summary>
public enum PlayhavenLogLevel
{
	SUPPRESS,
	VERBOSE,
	DEBUG,
	INFO,
	WARN,
	ERROR,
	ASSERT
}
