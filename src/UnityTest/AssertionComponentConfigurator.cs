/*
 * Write-only settings for frame-based and time-based checks, each with a start point, repeat
 * frequency and repeat flag, plus a read-only component.
 */
namespace UnityTest
{
    public interface AssertionComponentConfigurator
    {

        int UpdateCheckStartOnFrame { set; }
        int UpdateCheckRepeatFrequency { set; }
        bool UpdateCheckRepeat { set; }
        float TimeCheckStartAfter { set; }
        float TimeCheckRepeatFrequency { set; }
        bool TimeCheckRepeat { set; }

        AssertionComponent Component { get; }
    }
}
