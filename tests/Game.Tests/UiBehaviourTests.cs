/*
 * Checks two UI components by stepping the headless engine with fixed frame times and reading back
 * a Text. The frame counts are chosen to land just before and just after each half-second or
 * whole-second boundary.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UiBehaviourTests : EngineTest
    {
        [Fact]
        public void BlinkingTextFlipsItsAlphaEveryHalfSecond()
        {
            // The label starts fully opaque, so the first blink must take alpha from 1 to 0.
            GameObject label = new GameObject("PressStart");
            Text text = label.AddComponent<Text>();
            text.color = new Color(1f, 1f, 1f, 1f);
            label.AddComponent<BlinkingText>();

            // Twenty frames of 0.025 s make 0.5 s, the boundary itself, where alpha is still 1;
            // two more frames (0.55 s) pass it and alpha drops to 0.
            Headless.Frames(20, 0.025f);
            Assert.Equal(1f, text.color.a);

            Headless.Frames(2, 0.025f);
            Assert.Equal(0f, text.color.a);

            // Twenty-one more frames reach 43 × 0.025 = 1.075 s, past the second flip at 1 s, so
            // alpha is back to 1.
            Headless.Frames(21, 0.025f);
            Assert.Equal(1f, text.color.a);
        }

        [Fact]
        public void CountdownCountsWholeSecondsThenStartsAndFadesOut()
        {
            // The AudioManager prefab is made first, as the scenes hold it, before the Countdown
            // exists.
            Object.Instantiate(Resources.Load<GameObject>("Managers/AudioManager"));
            Countdown countdown = new GameObject("Countdown").AddComponent<Countdown>();
            Text text = countdown.GetComponent<Text>();
            bool completed = false;
            countdown.OnCountdownComplete.AddListener(() => completed = true);

            // The first number shows as soon as the countdown starts, before any frame runs.
            countdown.StartCountdown(2);
            Assert.Equal("2", text.text);
            // Thirty frames of 0.05 s make 1.5 s, which is inside the second whole second, so the
            // text shows "1" and the countdown is not yet complete.
            Headless.Frames(30, 0.05f);
            Assert.Equal("1", text.text);
            Assert.False(completed);

            // After 51 frames (2.55 s) both seconds have passed: "START" shows and the completion
            // event has fired.
            Headless.Frames(21, 0.05f);
            Assert.Equal("START", text.text);
            Assert.True(completed);

            // Fifty more frames bring the total to 5 s, by which time the START text has faded out
            // and been cleared.
            Headless.Frames(50, 0.05f);
            Assert.Equal(string.Empty, text.text);
        }
    }
}
