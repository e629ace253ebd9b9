/*
 * Possible outcomes of a test; Inconclusive is value 0 and so the default.
 */
using UnityEngine;

namespace UnityTest
{
	public enum TestResultState
    {
        Inconclusive, 
        NotRunnable,
        Skipped,
        Ignored,
        Success,
        Failure,
        Error,
        Cancelled
    }

}
