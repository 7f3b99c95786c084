/*
 * Tests ExitSelector.CheckExit, which is given a cell's four corner values, the side the line
 * entered by and a level, and returns the side it leaves by. The Exit helper builds the cell and
 * asks a new selector, the theories parse direction names into IsoTrackDirection, and every case
 * but the saddle one uses level 5.
 */
using System;
using DalreNia.Core;
using Xunit;

namespace DalreNia.Core.Tests
{
    public class ExitSelectorTests
    {
        private static IsoTrackDirection Exit(double topLeft, double rightTop, double bottomRight, double leftBottom, IsoTrackDirection enterDirection, double level)
        {
            IsoValueRectangle cell = new IsoValueRectangle() { TopLeft = topLeft, RightTop = rightTop, BottomRight = bottomRight, LeftBottom = leftBottom };
            // A new selector per call keeps each case apart from whatever a selector carries from
            // one saddle to the next.
            return new ExitSelector().CheckExit(cell, enterDirection, level);
        }

        [Theory]
        [InlineData(10, 0, 0, 0, "Left", "Top")]
        [InlineData(10, 10, 0, 0, "Left", "Right")]
        [InlineData(10, 10, 10, 0, "Left", "Bottom")]
        [InlineData(0, 0, 0, 10, "Left", "Bottom")]
        [InlineData(10, 0, 0, 0, "Top", "Left")]
        [InlineData(0, 10, 0, 0, "Right", "Top")]
        [InlineData(0, 0, 0, 10, "Bottom", "Left")]
        public void CheckExit_LeavesByTheOtherEdgeThatStraddlesTheLevel(double topLeft, double rightTop, double bottomRight, double leftBottom, string enterDirection, string expected)
        {
            // For example 10, 0, 0, 0 entering Left: the left edge runs from 10 to 0 across 5, and
            // of the other edges only the top (10 to 0) also crosses, so the exit is Top.
            Assert.Equal(Enum.Parse<IsoTrackDirection>(expected), Exit(topLeft, rightTop, bottomRight, leftBottom, Enum.Parse<IsoTrackDirection>(enterDirection), 5));
        }

        [Theory]
        [InlineData(7, "Top")]
        [InlineData(3, "Bottom")]
        public void CheckExit_SettlesASaddleByTheHalfOfTheEntryEdgeThatWasCrossed(double level, string expected)
        {
            // High corners top left and bottom right: entering from the left, a crossing in the
            // upper half turns to the top edge, one in the lower half to the bottom edge. One
            // selector follows a whole line, so it settles every saddle that line meets alike.
            ExitSelector selector = new ExitSelector();
            IsoValueRectangle cell = new IsoValueRectangle() { TopLeft = 10, RightTop = 0, BottomRight = 10, LeftBottom = 0 };
            // Twelve calls on the same selector check that its answer does not change from one
            // call to the next.
            for (int saddle = 0; saddle < 12; saddle++)
            {
                Assert.Equal(Enum.Parse<IsoTrackDirection>(expected), selector.CheckExit(cell, IsoTrackDirection.Left, level));
            }
        }

        [Fact]
        public void CheckExit_StopsOnACornerEqualToTheLevel()
        {
            // RightTop equals the level exactly, so the line stops with Death instead of choosing
            // an edge.
            Assert.Equal(IsoTrackDirection.Death, Exit(10, 5, 10, 0, IsoTrackDirection.Left, 5));
        }

        [Fact]
        public void CheckExit_ThrowsWhenTheEntryEdgeDoesNotStraddleTheLevel()
        {
            // The left edge joins TopLeft 10 and LeftBottom 10, both above 5, so the line could
            // not have entered there.
            Assert.Throws<InvalidOperationException>(() => Exit(10, 0, 0, 10, IsoTrackDirection.Left, 5));
        }
    }
}
