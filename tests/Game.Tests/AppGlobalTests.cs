/*
 * Checks three AppGlobal helpers against fixed cases: 18-character ID card validation, the
 * legal-name rule, and random placement of non-overlapping rectangles inside an area.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AppGlobalTests
    {
        /// <summary>
        /// The invalid cases are a wrong check character, an impossible date, both wrong lengths,
        /// and a lowercase x.
        /// </summary>
        [Theory]
        [InlineData("11010519491231002X", true)]
        [InlineData("440308199901010012", true)]
        [InlineData("440308199901010013", false)]   // wrong check character
        [InlineData("440308199902300012", false)]   // 30 February
        [InlineData("44030819990101001", false)]    // 17 characters
        [InlineData("4403081999010100122", false)]  // 19 characters
        [InlineData("44030819990101001x", false)]   // only a capital X
        public void CheckIDCard18(string id, bool valid)
        {
            Assert.Equal(valid, AppGlobal.CheckIDCard18(id));
        }

        /// <summary>
        /// Names are expected to be Chinese characters, with a middle dot allowed only between them
        /// and never at either end.
        /// </summary>
        [Theory]
        [InlineData("张三", true)]
        [InlineData("买买提·艾力", true)]
        [InlineData("张三A", false)]
        [InlineData("Tom", false)]
        [InlineData("·张三", false)]
        [InlineData("张三·", false)]
        public void IsLegalName(string name, bool legal)
        {
            Assert.Equal(legal, AppGlobal.isLegalName(name));
        }

        [Fact]
        public void RandomPositionsStayInsideTheAreaAndDoNotOverlap()
        {
            Vector2 half = new Vector2(120.5f, 157.5f);
            Vector2 area = new Vector2(1120, 945);
            List<Vector2> positions = new List<Vector2>();
            AppGlobal.getRandomPositionInSize(half, area, ref positions, 10);

            Assert.Equal(10, positions.Count);
            for (int i = 0; i < positions.Count; i++)
            {
                // Each centre must lie half a size in from every edge: x in 120.5 to 999.5, y in
                // 157.5 to 787.5.
                Assert.InRange(positions[i].x, half.x, area.x - half.x);
                Assert.InRange(positions[i].y, half.y, area.y - half.y);
                for (int j = 0; j < i; j++)
                {
                    // Two 241 by 315 rectangles do not overlap when their centres differ by a full
                    // width or a full height.
                    bool apart = System.Math.Abs(positions[i].x - positions[j].x) >= half.x * 2
                        || System.Math.Abs(positions[i].y - positions[j].y) >= half.y * 2;
                    Assert.True(apart, positions[i] + " overlaps " + positions[j]);
                }
            }
        }
    }
}
