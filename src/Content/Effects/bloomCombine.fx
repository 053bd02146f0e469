// Placeholder for the bloom pass that adds the blurred glow to the scene: its parameters, with an empty pass.
float saturationBloom;
float saturationScene;
float intensityBloom;
float intensityScene;

technique BloomCombine { pass P0 { } }
