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
            GameObject label = new GameObject("PressStart");
            Text text = label.AddComponent<Text>();
            text.color = new Color(1f, 1f, 1f, 1f);
            label.AddComponent<BlinkingText>();

            Headless.Frames(20, 0.025f);
            Assert.Equal(1f, text.color.a);

            Headless.Frames(2, 0.025f);
            Assert.Equal(0f, text.color.a);

            Headless.Frames(21, 0.025f);
            Assert.Equal(1f, text.color.a);
        }
    }
}
