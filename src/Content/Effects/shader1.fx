// Placeholder for the scene shader: the parameters and techniques the game sets, with empty passes.
float4x4 WorldViewProjection;
float4x4 World;
float4x4 LightViewProjection;
texture Texture;
texture ShadowMap;
float3 LightDirection;
float3 CameraPosition;
float SpecularPower;
texture Texture1;
texture Texture2;
texture Texture3;
texture Texture4;
texture AlphaTexture;
float2 UVTile1;
float2 UVTile2;
float2 UVTile3;
float2 UVTile4;

technique Render { pass P0 { } }
technique RenderShadowMap { pass P0 { } }
technique terrainMultitexturing { pass P0 { } }
