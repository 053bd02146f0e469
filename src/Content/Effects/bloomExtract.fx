// Placeholder for the bloom pass that keeps the bright areas: its parameter, with an empty pass.
float Threshold;

technique BloomExtract { pass P0 { } }
