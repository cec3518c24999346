using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MyWorkTests
    {
        [Fact]
        public void SaveCipherRoundTripsThroughPersistentDataPath()
        {
            EngineHost.Reset();
            EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "mywork-" + System.Guid.NewGuid().ToString("N"));
            string key = "0123456789ABCDEF0123456789ABCDEF", iv = "FEDCBA9876543210FEDCBA9876543210";
            string json = "{\"attack_skill_master_point\":[1,2,3],\"post\":true,\"name\":\"しろ\"}";

            Assert.False(MyWork.isDFileMobileStatic("save/save10"));
            MyWork.saveDmobileStatic("save/save10", MyWork.angoStatic(json, key, iv));

            Assert.True(File.Exists(Path.Combine(EngineHost.PersistentDataPath, "save", "save10")));
            Assert.True(MyWork.isDFileMobileStatic("save/save10"));
            string stored = MyWork.loadDmobileStatic("save/save10");
            Assert.DoesNotContain("post", stored);
            Assert.Equal(json, MyWork.trimSuperStatic(MyWork.hukugoStatic(stored, key, iv)));
            Directory.Delete(EngineHost.PersistentDataPath, true);
        }

        [Fact]
        public void DirectionsStepTheMapLikeMuki()
        {
            // muki order: 0 down (y+1), 1 left (x-1), 2 up (y-1), 3 right (x+1)
            int[,] steps = { { 0, 1 }, { -1, 0 }, { 0, -1 }, { 1, 0 } };
            for (int i = 0; i < 4; i++)
            {
                MyWork.TilePos p = new MyWork.TilePos(5, 5, (MyWork.Direction)i);
                Assert.Equal(5 + steps[i, 0], p.x);
                Assert.Equal(5 + steps[i, 1], p.y);
            }
            // world x/z: +z is up (the map row decreases)
            Assert.Equal(MyWork.Direction.UP, MyWork.GetDirection(0.2f, 1f));
            Assert.Equal(MyWork.Direction.DOWN, MyWork.GetDirection(0f, -1f));
            Assert.Equal(MyWork.Direction.LEFT, MyWork.GetDirection(-1f, 0.5f));
            Assert.Equal(MyWork.Direction.RIGHT, MyWork.GetDirection(1f, 0f));

            int[][] map = { new int[3], new int[3] };
            Assert.True(MyWork.IsInsideMap(map, 1, 2));
            Assert.False(MyWork.IsInsideMap(map, 2, 0));
            Assert.False(MyWork.IsInsideMap(map, 0, 3));
            Assert.False(MyWork.IsInsideMap(map, -1, 0));
        }

        [Fact]
        public void ProbabilityBoundsHold()
        {
            EngineHost.Reset();
            Random.InitState(1);
            for (int i = 0; i < 200; i++)
            {
                Assert.False(MyWork.kakurituStatic(0));
                Assert.True(MyWork.kakurituStatic(100));
                int r = MyWork.randomStatic(4);
                Assert.InRange(r, 0, 3);
            }
        }
    }
}
