// Placeholder for the bloom blur pass: its sample arrays, with an empty pass.
float2 SampleOffsets[15];
float SampleWeights[15];

technique GaussianBlur { pass P0 { } }
