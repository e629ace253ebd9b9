// Stand-in for the Unity Test Tools types that the game's test-runner interfaces name; no tests are run
// in the scene.
namespace UnityTest
{
    public class AssertionComponent : UnityEngine.MonoBehaviour { }

    public class TestComponent : UnityEngine.MonoBehaviour { }

    public class TestResult { }
}
