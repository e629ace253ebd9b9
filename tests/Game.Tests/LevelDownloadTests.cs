using System.IO;
using UnityEngine;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.Core.TiledFactory;
using Xunit;

namespace Game.Tests
{
    public class LevelDownloadTests
    {
        [Fact]
        public void ALevelFileFetchedFromTheStandInServerIsWhatTheLevelFactoryLoads()
        {
            TestGame.Start();
            string address = Constants.ServerUrl;
            using (var server = GameServer.Server.Start(0))
            {
                try
                {
                    Constants.ServerUrl = server.Url;
                    // The URL and file name the hot update uses for level 2.
                    var www = new WWW(Constants.DownLoadUrl + "_002.txt");
                    Assert.True(string.IsNullOrEmpty(www.error), www.error);
                    File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "level_2.dat"), www.bytes);

                    Level level = new TiledExportLevelFactory().LoadLevel(2);

                    Assert.Equal(File.ReadAllText(Path.Combine(TestGame.Root, "src", "Resources", "Levels", "level_2.json")), www.text);
                    Assert.Equal(2, level.LevelNo);
                    Assert.NotNull(level.CurrentBoard.CurrentBlockSpaceGrid);
                }
                finally
                {
                    Constants.ServerUrl = address;
                }
            }
        }
    }
}
