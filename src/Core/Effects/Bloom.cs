/*
 * Adds a bloom glow to an already drawn frame by running three shader passes over a copy of the
 * back buffer. ApplyEffect copies the back buffer into a texture and extracts bright areas into a
 * quarter-size target. It blurs them horizontally into a second quarter-size target and vertically
 * back into the first, then draws the copied scene with the blurred bloom into the scene target
 * given to the constructor. The two small targets take turns as source and destination, so the
 * pass order in ApplyEffect must be kept. Blur offsets and weights are computed on the CPU from a
 * Gaussian and uploaded before each blur pass.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlienRacer1.Core.Effects
{
    class Bloom
    {
        GraphicsDevice device;
        DepthStencilBuffer stencil;
        /// <summary>
        /// renderTarget1 holds the bright-pass result and later the finished blur; renderTarget2
        /// holds the horizontal blur in between.
        /// </summary>
        RenderTarget2D renderTarget1, renderTarget2, sceneTarget;
        ResolveTexture2D backBuffer_resolved;
        Microsoft.Xna.Framework.Graphics.SpriteBatch sprite;
        Effect effect_extract, effect_gaussianBlur, effect_combine;

        /// <summary>
        /// Threshold is sent to the extract effect; blurAmount is the Gaussian's spread in texels
        /// for SetOffsetsAndWeights.
        /// </summary>
        float threshold = 0.75f;
        float blurAmount = 2.5f;
        float bloomSaturation = 1.0f;
        float sceneSaturation = 1.0f;
        float bloomIntensity = 1.0f;
        float sceneIntensity = 1.0f;

        public Bloom(Game game, Viewport defaultViewport, RenderTarget2D _sceneTarget)
        {
            device = game.GraphicsDevice;
            device.Viewport = defaultViewport;
            sceneTarget = _sceneTarget;

            effect_extract = game.Content.Load<Effect>("Effects\\bloomExtract");
            effect_gaussianBlur = game.Content.Load<Effect>("Effects\\bloomGaussianBlur");
            effect_combine = game.Content.Load<Effect>("Effects\\bloomCombine");

            // Uses the SpriteBatch registered as a game service; the constructor does not create
            // one.
            sprite = (game.Services.GetService(typeof(Microsoft.Xna.Framework.Graphics.SpriteBatch)) as Microsoft.Xna.Framework.Graphics.SpriteBatch);

            CreateRenderTargets();
        }

        private void CreateRenderTargets()
        {
            SurfaceFormat format = device.PresentationParameters.BackBufferFormat;
            int width = device.PresentationParameters.BackBufferWidth;
            int height = device.PresentationParameters.BackBufferHeight;

            backBuffer_resolved = new ResolveTexture2D(device,
                width, height, 1, format);
            // Quarter width and height cut the blurred pixel count by 16: a 1280 by 720 back
            // buffer gives 320 by 180 targets, with integer division dropping any remainder. The
            // multisample type is taken from the device's current depth buffer.
            renderTarget1 = new RenderTarget2D(device,
                width / 4, height / 4, 1, format, device.DepthStencilBuffer.MultiSampleType, device.PresentationParameters.MultiSampleQuality);
            renderTarget2 = new RenderTarget2D(device,
                width / 4, height / 4, 1, format, device.DepthStencilBuffer.MultiSampleType, device.PresentationParameters.MultiSampleQuality);

            // Keeps the depth buffer present at construction so ApplyEffect can put it back on the
            // device.
            stencil = device.DepthStencilBuffer;
        }

        public void ApplyEffect()
        {
            // Must run while the finished frame is still in the back buffer; every later pass
            // reads this copy, not the live buffer.
            device.ResolveBackBuffer(backBuffer_resolved);
            device.DepthStencilBuffer = stencil;

            ExtractLightAreas();
            HorizontalBlur();
            VerticalBlur();
            Combine();
        }

        private void Combine()
        {
            device.SetRenderTarget(0, sceneTarget);
            // SpriteBatch binds the drawn texture to sampler 0, so the blurred bloom goes in
            // sampler 1 for the combine shader to mix with the scene.
            device.Textures[1] = renderTarget1.GetTexture();
            SetEffectParameters(effect_combine);
            // SaveState makes SpriteBatch restore the device state it changed when End is called;
            // Immediate mode lets the effect pass begun next apply to this draw.
            sprite.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            effect_combine.Begin();
            effect_combine.CurrentTechnique.Passes[0].Begin();
            sprite.Draw(backBuffer_resolved, new Rectangle(0, 0, device.Viewport.Width, device.Viewport.Height), Color.White);
            sprite.End();
            effect_combine.CurrentTechnique.Passes[0].End();
            effect_combine.End();
        }

        private void VerticalBlur()
        {
            device.SetRenderTarget(0, renderTarget1);
            // Step of one texel downward; renderTarget1 and renderTarget2 share a size, so either
            // height gives the same step.
            SetOffsetsAndWeights(0, 1.0f / renderTarget1.Height);
            sprite.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            effect_gaussianBlur.Begin();
            effect_gaussianBlur.CurrentTechnique.Passes[0].Begin();
            sprite.Draw(renderTarget2.GetTexture(), new Rectangle(0, 0, device.Viewport.Width, device.Viewport.Height), Color.White);
            sprite.End();
            effect_gaussianBlur.CurrentTechnique.Passes[0].End();
            effect_gaussianBlur.End();
        }

        private void HorizontalBlur()
        {
            device.SetRenderTarget(0, renderTarget2);
            // Step of one texel across, taken from renderTarget1's width, which equals
            // renderTarget2's.
            SetOffsetsAndWeights(1.0f / renderTarget1.Width, 0);
            sprite.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            effect_gaussianBlur.Begin();
            effect_gaussianBlur.CurrentTechnique.Passes[0].Begin();
            sprite.Draw(renderTarget1.GetTexture(), new Rectangle(0, 0, device.Viewport.Width, device.Viewport.Height), Color.White);
            sprite.End();
            effect_gaussianBlur.CurrentTechnique.Passes[0].End();
            effect_gaussianBlur.End();
        }

        private void ExtractLightAreas()
        {
            // Draws the full-size scene copy into the quarter-size target, so the bright pass also
            // downsamples.
            device.SetRenderTarget(0, renderTarget1);
            SetEffectParameters(effect_extract);
            sprite.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            effect_extract.Begin();
            effect_extract.CurrentTechnique.Passes[0].Begin();
            sprite.Draw(backBuffer_resolved, new Rectangle(0, 0, device.Viewport.Width, device.Viewport.Height), Color.White);
            sprite.End();
            effect_extract.CurrentTechnique.Passes[0].End();
            effect_extract.End();
        }

        private void SetOffsetsAndWeights(float fX, float fY)
        {
            // Sample from the surrounding points. Since bilinear 
            // filtering is being used, specify the coordinate halfway 
            // between the two texels we are interested in.
            int sampleCount = effect_gaussianBlur.Parameters["SampleOffsets"].Elements.Count;
            // The array length follows the shader's SampleOffsets parameter, so the kernel size is
            // set by the effect file, not here.
            Vector2[] offsets = new Vector2[sampleCount];
            float[] weights = new float[sampleCount];

            // The first sample always has a zero offset
            offsets[0] = new Vector2(0);
            float currentWeight = GetGaussianBlur(0);
            weights[0] = currentWeight;
            float weightSum = currentWeight;
            
            // Apply bilinear offset to get two lookups in one
            for (int i = 0; i < sampleCount / 2; i++)
            {
                //calc weight
                float weight = GetGaussianBlur(i + 1);

                // Each Gaussian weight fills a pair of slots, one for the positive and one for the
                // negative offset; with 15 samples, i runs 0 to 6 and fills indices 1 to 14.
                weights[i * 2 + 1] = weight;
                weights[i * 2 + 2] = weight;

                // Added twice because the weight occupies both slots of the pair.
                weightSum += weight * 2;

                //calc offset
                float sampleOffset = i * 2 + 1.5f;

                // Horizontal or vertical offset 
                Vector2 delta = new Vector2(fX, fY) * sampleOffset;

                // Setting 2 offsets to get all neighbours
                offsets[i * 2 + 1] = delta;
                // Mirrored offsets make the kernel symmetric; pair i sits at ±(i*2+1.5) texels, so
                // with 15 samples the outermost pair is at ±13.5.
                offsets[i * 2 + 2] = -delta;
            }

            // Divide the current weight by the sum of all weights
            for (int i = 0; i < sampleCount; i++)
            {
                // Normalizing makes the weights sum to 1 so the blur keeps overall brightness; it
                // also cancels GetGaussianBlur's constant factor.
                weights[i] = weights[i] / weightSum;
            }
            effect_gaussianBlur.Parameters["SampleOffsets"].SetValue(offsets);
            effect_gaussianBlur.Parameters["SampleWeights"].SetValue(weights);
        }

        private float GetGaussianBlur(float p)
        {
            // Only the exponential shapes the kernel, since the leading factor is divided out
            // later. With blurAmount 2.5, p = 1 gives exp(-1/12.5) ≈ 0.92 of the centre weight and
            // p = 3 gives exp(-9/12.5) ≈ 0.49.
            return (float)((1.0 / Math.Sqrt(2 * Math.PI * blurAmount)) * Math.Exp(-(p * p) / (2 * blurAmount * blurAmount)));
        }

        private void SetEffectParameters(Effect effect)
        {
            // Matches parameters by name so one method serves both the extract and combine
            // effects; parameters with other names keep their current values.
            for (int i = 0; i < effect.Parameters.Count; i++)
            {
                switch (effect.Parameters[i].Name)
                {
                    case "Threshold":
                        effect.Parameters[i].SetValue(threshold);
                        break;
                    case "saturationBloom":
                        effect.Parameters[i].SetValue(bloomSaturation);
                        break;
                    case "saturationScene":
                        effect.Parameters[i].SetValue(sceneSaturation);
                        break;
                    case "intensityBloom":
                        effect.Parameters[i].SetValue(bloomIntensity);
                        break;
                    case "intensityScene":
                        effect.Parameters[i].SetValue(sceneIntensity);
                        break;
                    default: break;
                }
            }
        }
    }
}
