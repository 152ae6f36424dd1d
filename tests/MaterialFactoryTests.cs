/*
 * Checks that MaterialFactory caches one material per shader and throws ArgumentException for an
 * unknown shader. It also checks that Dispose destroys the cached materials and that the next Get
 * builds a new one.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class MaterialFactoryTests
{
    [Fact]
    public void GivesOneCachedMaterialPerShaderThrowsForUnknownAndDisposesAll()
    {
        var factory = new MaterialFactory();
        var material = factory.Get(Scenes.MotionShader);

        Assert.NotNull(material);
        Assert.Same(material, factory.Get(Scenes.MotionShader));
        Assert.Throws<ArgumentException>(() => factory.Get("No/Such Shader"));

        factory.Dispose();
        Assert.True(material == null);
        Assert.NotSame(material, factory.Get(Scenes.MotionShader));
    }
}
