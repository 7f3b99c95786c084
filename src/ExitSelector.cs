/*
 * Decides by which side a contour track leaves a grid cell: CheckExit takes the cell's four corner
 * values, the side the track came in by and the contour value, and returns a side or Death. Each
 * entry side has its own method. It subtracts the contour value from the corners and relabels them
 * by quarter turns so the entry side sits in the Left place. CheckExitStatus then reduces the sign
 * pattern to a code, which the method maps back to a real side. A saddle, where three sides are
 * crossed, goes to CheckDiagonalExit, which picks a quarter of the cell and runs CheckExit on it
 * again; the counter field is raised on entry there and lowered before each return.
 */
using System;

namespace DalreNia.Core
{
   /// <summary>
   /// Picks the side by which a contour track leaves a cell, given the side it came in by.
   /// Instances keep state only while one saddle is being settled, so one may follow a whole line.
   /// </summary>
   internal class ExitSelector
   {
      /// <summary>
      /// Counts the saddle resolutions nested in the one being settled; each gives its count back
      /// when it returns.
      /// </summary>
      private int diagonalTrackCounter;
      public ExitSelector()
      {
         this.diagonalTrackCounter = 0;
      }

      /// <summary>
      /// CheckDiagonalExit calls back into this method with a quarter cell and the same entry
      /// direction and value. Any direction outside the four sides, such as Death, falls through
      /// the switch and is returned as given.
      /// </summary>
      public IsoTrackDirection CheckExit(IsoValueRectangle destRect, IsoTrackDirection enterDirection, double enterValue)
      {
         IsoTrackDirection result = enterDirection;
         switch (enterDirection)
         {
            case IsoTrackDirection.Left:
               result = this.IntoLeft(destRect, enterValue);
               break;
            case IsoTrackDirection.Top:
               result = this.IntoTop(destRect, enterValue);
               break;
            case IsoTrackDirection.Right:
               result = this.IntoRight(destRect, enterValue);
               break;
            case IsoTrackDirection.Bottom:
               result = this.IntoBottom(destRect, enterValue);
               break;
         }
         return result;
      }
      /// <summary>
      /// Works in the frame where the track came in on the side between TopLeft and LeftBottom.
      /// Each value is a corner minus the contour value. Codes are 0 for Top, 1 for Right, 2 for
      /// Bottom, 3 when Top, Right and Bottom all change sign, and -1 when a corner equals the
      /// value. Example: TopLeft 2, LeftBottom -2, RightTop -1, BottomRight -3 change sign only
      /// between TopLeft and RightTop, so the result is 0.
      /// </summary>
      private static int CheckExitStatus(IsoValueRectangle diffValueRect)
      {
         // The entry side's two corners must lie on opposite sides of the value. A zero at either
         // passes this test and is caught below.
         if ((diffValueRect.TopLeft > 0.0 && diffValueRect.LeftBottom > 0.0) || (diffValueRect.TopLeft < 0.0 && diffValueRect.LeftBottom < 0.0))
         {
            throw new InvalidOperationException("The Grid Cell Matrix is not correct for building Isolines.");
         }
         // With a corner exactly on the value no side is picked, and -1 is returned.
         if (diffValueRect.BottomRight == 0.0 || diffValueRect.RightTop == 0.0 || diffValueRect.TopLeft == 0.0)
         {
            return -1;
         }
         if (diffValueRect.LeftBottom == 0.0)
         {
            return -1;
         }
         // The exit is the side whose two corners differ in sign; in this branch TopLeft is above
         // the value and LeftBottom below.
         if (diffValueRect.TopLeft > 0.0 && diffValueRect.LeftBottom < 0.0)
         {
            if (diffValueRect.RightTop > 0.0 && diffValueRect.BottomRight > 0.0)
            {
               return 2;
            }
            if (diffValueRect.RightTop > 0.0 && diffValueRect.BottomRight < 0.0)
            {
               return 1;
            }
            if (diffValueRect.RightTop < 0.0 && diffValueRect.BottomRight < 0.0)
            {
               return 0;
            }
            // RightTop below and BottomRight above makes Top, Right and Bottom all change sign,
            // which is the saddle code.
            if (diffValueRect.RightTop < 0.0 && diffValueRect.BottomRight > 0.0)
            {
               return 3;
            }
         }
         else
         {
            // Mirror branch with TopLeft below and LeftBottom above, so every sign test is flipped
            // and the same codes come out.
            if (diffValueRect.RightTop < 0.0 && diffValueRect.BottomRight < 0.0)
            {
               return 2;
            }
            if (diffValueRect.RightTop < 0.0 && diffValueRect.BottomRight > 0.0)
            {
               return 1;
            }
            if (diffValueRect.RightTop > 0.0 && diffValueRect.BottomRight > 0.0)
            {
               return 0;
            }
            if (diffValueRect.RightTop > 0.0 && diffValueRect.BottomRight < 0.0)
            {
               return 3;
            }
         }
         return 0;
      }
      /// <summary>
      /// A Left entry needs no relabelling, so the codes map straight to Top, Right and Bottom.
      /// Example: TopLeft 7, LeftBottom 3, RightTop 4, BottomRight 8 with value 5 give differences
      /// 2, -2, -1 and 3. That is code 3, so CheckDiagonalExit settles the saddle.
      /// </summary>
      private IsoTrackDirection IntoLeft(IsoValueRectangle destRect, double enterValue)
      {
         IsoTrackDirection result = IsoTrackDirection.Left;
         IsoValueRectangle diffValueRect = new IsoValueRectangle();
         diffValueRect.LeftBottom = destRect.LeftBottom - enterValue;
         diffValueRect.BottomRight = destRect.BottomRight - enterValue;
         diffValueRect.RightTop = destRect.RightTop - enterValue;
         diffValueRect.TopLeft = destRect.TopLeft - enterValue;
         switch (ExitSelector.CheckExitStatus(diffValueRect))
         {
            case 0:
               result = IsoTrackDirection.Top;
               break;
            case 1:
               result = IsoTrackDirection.Right;
               break;
            case 2:
               result = IsoTrackDirection.Bottom;
               break;
            case 3:
               result = this.CheckDiagonalExit(destRect, IsoTrackDirection.Left, enterValue);
               break;
            // A corner lying on the contour value ends the track here.
            case -1:
               result = IsoTrackDirection.Death;
               break;
         }
         return result;
      }
      /// <summary>
      /// A quarter turn puts Top in the Left place: RightTop takes the TopLeft slot, BottomRight
      /// the RightTop slot, LeftBottom the BottomRight slot and TopLeft the LeftBottom slot. Codes
      /// 0, 1 and 2 then read as Right, Bottom and Left.
      /// </summary>
      private IsoTrackDirection IntoTop(IsoValueRectangle destRect, double enterValue)
      {
         IsoTrackDirection result = IsoTrackDirection.Top;
         IsoValueRectangle diffValueRect = new IsoValueRectangle();
         diffValueRect.TopLeft = destRect.RightTop - enterValue;
         diffValueRect.RightTop = destRect.BottomRight - enterValue;
         diffValueRect.BottomRight = destRect.LeftBottom - enterValue;
         diffValueRect.LeftBottom = destRect.TopLeft - enterValue;
         switch (ExitSelector.CheckExitStatus(diffValueRect))
         {
            case 0:
               result = IsoTrackDirection.Right;
               break;
            case 1:
               result = IsoTrackDirection.Bottom;
               break;
            case 2:
               result = IsoTrackDirection.Left;
               break;
            case 3:
               result = this.CheckDiagonalExit(destRect, IsoTrackDirection.Top, enterValue);
               break;
            case -1:
               result = IsoTrackDirection.Death;
               break;
         }
         return result;
      }
      /// <summary>
      /// A half turn puts BottomRight in the TopLeft slot and LeftBottom in the RightTop slot.
      /// Codes 0, 1 and 2 then read as Bottom, Left and Top.
      /// </summary>
      private IsoTrackDirection IntoRight(IsoValueRectangle destRect, double enterValue)
      {
         IsoTrackDirection result = IsoTrackDirection.Right;
         IsoValueRectangle diffValueRect = new IsoValueRectangle();
         diffValueRect.BottomRight = destRect.TopLeft - enterValue;
         diffValueRect.TopLeft = destRect.BottomRight - enterValue;
         diffValueRect.RightTop = destRect.LeftBottom - enterValue;
         diffValueRect.LeftBottom = destRect.RightTop - enterValue;
         switch (ExitSelector.CheckExitStatus(diffValueRect))
         {
            case 0:
               result = IsoTrackDirection.Bottom;
               break;
            case 1:
               result = IsoTrackDirection.Left;
               break;
            case 2:
               result = IsoTrackDirection.Top;
               break;
            case 3:
               result = this.CheckDiagonalExit(destRect, IsoTrackDirection.Right, enterValue);
               break;
            case -1:
               result = IsoTrackDirection.Death;
               break;
         }
         return result;
      }
      /// <summary>
      /// Three quarter turns put LeftBottom in the TopLeft slot and TopLeft in the RightTop slot.
      /// Codes 0, 1 and 2 then read as Left, Top and Right.
      /// </summary>
      private IsoTrackDirection IntoBottom(IsoValueRectangle destRect, double enterValue)
      {
         IsoTrackDirection result = IsoTrackDirection.Bottom;
         IsoValueRectangle diffValueRect = new IsoValueRectangle();
         diffValueRect.TopLeft = destRect.LeftBottom - enterValue;
         diffValueRect.LeftBottom = destRect.BottomRight - enterValue;
         diffValueRect.BottomRight = destRect.RightTop - enterValue;
         diffValueRect.RightTop = destRect.TopLeft - enterValue;
         switch (ExitSelector.CheckExitStatus(diffValueRect))
         {
            case 0:
               result = IsoTrackDirection.Left;
               break;
            case 1:
               result = IsoTrackDirection.Top;
               break;
            case 2:
               result = IsoTrackDirection.Right;
               break;
            case 3:
               result = this.CheckDiagonalExit(destRect, IsoTrackDirection.Bottom, enterValue);
               break;
            case -1:
               result = IsoTrackDirection.Death;
               break;
         }
         return result;
      }
      /// <summary>
      /// Settles a saddle by following the track through quarters of the cell instead of the whole
      /// cell. Which quarter comes first depends on where enterValue falls along the entry side.
      /// </summary>
      private IsoTrackDirection CheckDiagonalExit(IsoValueRectangle destRect, IsoTrackDirection enterDirection, double enterValue)
      {
         // The outermost saddle runs with the counter at 1, so the test below trips once the
         // counter reaches 10.
         this.diagonalTrackCounter++;
         // The quarters are checked through CheckExit, and a quarter can itself be a saddle. The
         // cap of 10 nested calls bounds that recursion, and past it a quarter turns a fixed way.
         if (this.diagonalTrackCounter > 9)
         {
            // The early return skips the decrement at the end of the method, so the counter is
            // lowered here as well.
            this.diagonalTrackCounter--;
            return ExitSelector.MaxDiagonalTrack(enterDirection);
         }
         // valueLeft is the corner of the entry side that relabelling puts in the TopLeft slot.
         // valueRight is what that side's GetCenter...Value call returns.
         double valueLeft = 0.0;
         double valueRight = 0.0;
         IsoTrackDirection result = enterDirection;
         switch (enterDirection)
         {
            case IsoTrackDirection.Left:
               valueLeft = destRect.TopLeft;
               valueRight = RectangleCalculator.GetCenterLeftValue(destRect);
               break;
            case IsoTrackDirection.Top:
               valueLeft = destRect.RightTop;
               valueRight = RectangleCalculator.GetCenterTopValue(destRect);
               break;
            case IsoTrackDirection.Right:
               valueLeft = destRect.BottomRight;
               valueRight = RectangleCalculator.GetCenterRightValue(destRect);
               break;
            case IsoTrackDirection.Bottom:
               valueLeft = destRect.LeftBottom;
               valueRight = RectangleCalculator.GetCenterBottomValue(destRect);
               break;
         }
         // The near-left quarter is taken when enterValue runs from valueLeft, inclusive, toward
         // valueRight, exclusive, in either order of the two. Example for a Left entry with
         // TopLeft 7 and a centre value of 5: enterValue 6 goes to the TopLeft quarter, while 5 or
         // 4 go to the LeftBottom quarter.
         if ((enterValue >= valueLeft && enterValue < valueRight) || (enterValue <= valueLeft && enterValue > valueRight))
         {
            result = this.IntoNearLeftSubdivision(destRect, enterDirection, enterValue);
            // A near quarter crossed straight through sends the track into the quarter beyond it,
            // checked with the same entry direction and value. Whatever that far quarter returns
            // is used, with no further step.
            if (ExitSelector.IsOppositeDirection(enterDirection, result))
            {
               result = this.IntoFarLeftSubdivision(destRect, enterDirection, enterValue);
            }
         }
         else
         {
            // Otherwise the quarter at the other end of the entry side is tried first, with the
            // same follow-on rule.
            result = this.IntoNearRightSubdivision(destRect, enterDirection, enterValue);
            if (ExitSelector.IsOppositeDirection(enterDirection, result))
            {
               result = this.IntoFarRightSubdivision(destRect, enterDirection, enterValue);
            }
         }
         this.diagonalTrackCounter--;
         return result;
      }
      /// <summary>
      /// Uses the quarter at the end of the entry side that sits in the TopLeft slot: TopLeft for
      /// Left, RightTop for Top, BottomRight for Right, LeftBottom for Bottom. CheckExit may
      /// recurse if this quarter is a saddle too.
      /// </summary>
      private IsoTrackDirection IntoNearLeftSubdivision(IsoValueRectangle destRect, IsoTrackDirection enterDirection, double enterValue)
      {
         IsoValueRectangle subRect;
         switch (enterDirection)
         {
            case IsoTrackDirection.Left:
               subRect = RectangleCalculator.GetTopLeftRectValue(destRect);
               break;
            case IsoTrackDirection.Top:
               subRect = RectangleCalculator.GetRightTopRectValue(destRect);
               break;
            case IsoTrackDirection.Right:
               subRect = RectangleCalculator.GetBottomRightRectValue(destRect);
               break;
            case IsoTrackDirection.Bottom:
               subRect = RectangleCalculator.GetLeftBottomRectValue(destRect);
               break;
            // Not reached from CheckDiagonalExit, which only passes one of the four sides.
            default:
               subRect = new IsoValueRectangle();
               break;
         }
         return this.CheckExit(subRect, enterDirection, enterValue);
      }
      /// <summary>
      /// Uses the quarter at the other end of the entry side: LeftBottom for Left, TopLeft for Top,
      /// RightTop for Right, BottomRight for Bottom.
      /// </summary>
      private IsoTrackDirection IntoNearRightSubdivision(IsoValueRectangle destRect, IsoTrackDirection enterDirection, double enterValue)
      {
         IsoValueRectangle subRect;
         switch (enterDirection)
         {
            case IsoTrackDirection.Left:
               subRect = RectangleCalculator.GetLeftBottomRectValue(destRect);
               break;
            case IsoTrackDirection.Top:
               subRect = RectangleCalculator.GetTopLeftRectValue(destRect);
               break;
            case IsoTrackDirection.Right:
               subRect = RectangleCalculator.GetRightTopRectValue(destRect);
               break;
            case IsoTrackDirection.Bottom:
               subRect = RectangleCalculator.GetBottomRightRectValue(destRect);
               break;
            default:
               subRect = new IsoValueRectangle();
               break;
         }
         return this.CheckExit(subRect, enterDirection, enterValue);
      }
      /// <summary>
      /// Uses the quarter beyond the near-left one, away from the entry side: RightTop for Left,
      /// BottomRight for Top, LeftBottom for Right, TopLeft for Bottom.
      /// </summary>
      private IsoTrackDirection IntoFarLeftSubdivision(IsoValueRectangle destRect, IsoTrackDirection enterDirection, double enterValue)
      {
         IsoValueRectangle subRect;
         switch (enterDirection)
         {
            case IsoTrackDirection.Left:
               subRect = RectangleCalculator.GetRightTopRectValue(destRect);
               break;
            case IsoTrackDirection.Top:
               subRect = RectangleCalculator.GetBottomRightRectValue(destRect);
               break;
            case IsoTrackDirection.Right:
               subRect = RectangleCalculator.GetLeftBottomRectValue(destRect);
               break;
            case IsoTrackDirection.Bottom:
               subRect = RectangleCalculator.GetTopLeftRectValue(destRect);
               break;
            default:
               subRect = new IsoValueRectangle();
               break;
         }
         return this.CheckExit(subRect, enterDirection, enterValue);
      }
      /// <summary>
      /// Uses the quarter beyond the near-right one: BottomRight for Left, LeftBottom for Top,
      /// TopLeft for Right, RightTop for Bottom.
      /// </summary>
      private IsoTrackDirection IntoFarRightSubdivision(IsoValueRectangle destRect, IsoTrackDirection enterDirection, double enterValue)
      {
         IsoValueRectangle subRect;
         switch (enterDirection)
         {
            case IsoTrackDirection.Left:
               subRect = RectangleCalculator.GetBottomRightRectValue(destRect);
               break;
            case IsoTrackDirection.Top:
               subRect = RectangleCalculator.GetLeftBottomRectValue(destRect);
               break;
            case IsoTrackDirection.Right:
               subRect = RectangleCalculator.GetTopLeftRectValue(destRect);
               break;
            case IsoTrackDirection.Bottom:
               subRect = RectangleCalculator.GetRightTopRectValue(destRect);
               break;
            default:
               subRect = new IsoValueRectangle();
               break;
         }
         return this.CheckExit(subRect, enterDirection, enterValue);
      }
      /// <summary>
      /// True only for the four pairs of facing sides. Equal directions, or any pair involving
      /// Death, give false.
      /// </summary>
      private static bool IsOppositeDirection(IsoTrackDirection enterDir, IsoTrackDirection exitDir)
      {
         return (enterDir == IsoTrackDirection.Left && exitDir == IsoTrackDirection.Right) || (enterDir == IsoTrackDirection.Top && exitDir == IsoTrackDirection.Bottom) || (enterDir == IsoTrackDirection.Right && exitDir == IsoTrackDirection.Left) || (enterDir == IsoTrackDirection.Bottom && exitDir == IsoTrackDirection.Top);
      }
      /// <summary>
      /// The fixed turn used once nesting is capped, with no corner values read: Left goes to
      /// Bottom, Top to Right, Right to Top and Bottom to Left. Any other direction comes back
      /// unchanged.
      /// </summary>
      private static IsoTrackDirection MaxDiagonalTrack(IsoTrackDirection enterDirection)
      {
         IsoTrackDirection result = enterDirection;
         switch (enterDirection)
         {
            case IsoTrackDirection.Left:
               result = IsoTrackDirection.Bottom;
               break;
            case IsoTrackDirection.Top:
               result = IsoTrackDirection.Right;
               break;
            case IsoTrackDirection.Right:
               result = IsoTrackDirection.Top;
               break;
            case IsoTrackDirection.Bottom:
               result = IsoTrackDirection.Left;
               break;
         }
         return result;
      }
   }
}
