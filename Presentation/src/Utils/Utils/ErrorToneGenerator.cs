using System.Threading.Tasks;
using Android.Media;

namespace Presentation.Utils.Utils
{
    /// <summary>
    /// The error tone played when a scan finds nothing.
    /// </summary>
    public class ErrorToneGenerator
    {
        /// <summary>How long one tone sounds, in milliseconds.</summary>
        public int Duration { get; } = 300;

        /// <summary>The pause between two tones, in milliseconds.</summary>
        public int Delay { get; } = 150;

        /// <summary>
        /// Plays one tone and completes when it has sounded.
        /// </summary>
        public async Task PlaySoundAsync()
        {
            var toneGenerator = new ToneGenerator(Stream.Notification, ToneGenerator.MaxVolume);
            toneGenerator.StartTone(Tone.SupError, Duration);
            await Task.Delay(Duration);
            toneGenerator.Release();
        }
    }
}
