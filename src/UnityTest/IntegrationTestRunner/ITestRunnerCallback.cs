/*
 * Receives the run start with platform and tests, each test's start and finish, the final results,
 * and tests left unrun on interruption.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityTest.IntegrationTestRunner
{
	public interface ITestRunnerCallback
    {
		void RunFinished (List<TestResult> testResults);
		void RunStarted (string platform, List<TestComponent> testsToRun);
		void TestFinished (TestResult test);
		void TestRunInterrupted (List<ITestComponent> testsNotRun);
		void TestStarted (TestResult test);
    }
}
