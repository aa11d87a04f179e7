using System;
using System.IO;
using CalneDor.Core;
using Xunit;

namespace CalneDor.Samples.Tests
{
    public class ResourceProviderTests
    {
        [Fact]
        public void ResourcesAndOutputResolveUnderTheConfiguredFolders()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string resources = Path.Combine(root, "resources");
            Directory.CreateDirectory(resources);
            try
            {
                ResourceProvider.ResourcesDirectory = resources;
                ResourceProvider.OutputDirectory = root;

                string picture = ResourceProvider.GetFullPath("pictures/a.png");
                Uri uri = ResourceProvider.GetUri("a.png");

                Assert.Equal(Path.Combine(resources, "pictures", "a.png"), picture);
                Assert.True(uri.IsFile);
                Assert.Equal(Path.Combine(resources, "a.png"), uri.LocalPath);
                Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), ResourceProvider.OutputDirectory);
                Assert.True(Directory.Exists(ResourceProvider.GetOutputDirectory()));
                Assert.Throws<PreconditionFailedException>(() => ResourceProvider.ResourcesDirectory = Path.Combine(root, "missing"));
                Assert.Throws<PreconditionFailedException>(() => ResourceProvider.GetFullPath(""));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
