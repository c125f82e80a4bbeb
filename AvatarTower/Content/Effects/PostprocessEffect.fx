// The drawn look of the scene, applied while the scene is drawn as a sprite. Edge detection
// darkens pixels where the normals or the depth of NormalDepthTexture change; sketch hatches the
// dark parts with diagonal lines, in the scene's colour or in grey. MonoGame's OpenGL effects
// lose initial parameter values, so the fixed values are constants in the code.

float EdgeWidth;
float EdgeIntensity;
float2 ScreenResolution;
texture NormalDepthTexture;

sampler SceneSampler : register(s0);

sampler NormalDepthSampler = sampler_state
{
    Texture = (NormalDepthTexture);
    MinFilter = Point;
    MagFilter = Point;
    AddressU = Clamp;
    AddressV = Clamp;
};

static const float NormalThreshold = 0.5;
static const float DepthThreshold = 0.01;
static const float DepthSensitivity = 10;
static const float SketchDarkness = 0.6;
static const float SketchLineSpacing = 6;

float3 Sketch(float2 texCoord, float3 scene, bool inColor)
{
    float luminance = dot(scene, float3(0.3, 0.59, 0.11));
    float3 paper = inColor ? scene : float3(1, 1, 1);
    float3 ink = (inColor ? scene : float3(luminance, luminance, luminance)) * 0.5;
    // Diagonal lines, drawn only where the scene is dark.
    float stripe = frac((texCoord.x * 1280 + texCoord.y * 720) / SketchLineSpacing);
    return (stripe < 0.5 && luminance < SketchDarkness) ? ink : paper;
}

float3 EdgeDetect(float2 texCoord, float3 scene)
{
    float2 offset = EdgeWidth / ScreenResolution;

    // Compare the two diagonals around the pixel.
    float4 n1 = tex2D(NormalDepthSampler, texCoord + float2(-1, -1) * offset);
    float4 n2 = tex2D(NormalDepthSampler, texCoord + float2(1, 1) * offset);
    float4 n3 = tex2D(NormalDepthSampler, texCoord + float2(-1, 1) * offset);
    float4 n4 = tex2D(NormalDepthSampler, texCoord + float2(1, -1) * offset);
    float4 delta = abs(n1 - n2) + abs(n3 - n4);

    float normalEdge = saturate(dot(delta.xyz, 1) - NormalThreshold);
    float depthEdge = saturate((delta.w - DepthThreshold) * DepthSensitivity);
    float edge = saturate(normalEdge + depthEdge) * EdgeIntensity;
    return scene * (1 - edge);
}

float4 EdgeDetectPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float3 scene = tex2D(SceneSampler, texCoord).rgb;
    return float4(EdgeDetect(texCoord, scene), 1);
}

float4 EdgeDetectColorSketchPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float3 scene = tex2D(SceneSampler, texCoord).rgb;
    return float4(EdgeDetect(texCoord, Sketch(texCoord, scene, true)), 1);
}

float4 EdgeDetectMonoSketchPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float3 scene = tex2D(SceneSampler, texCoord).rgb;
    return float4(EdgeDetect(texCoord, Sketch(texCoord, scene, false)), 1);
}

float4 ColorSketchPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float3 scene = tex2D(SceneSampler, texCoord).rgb;
    return float4(Sketch(texCoord, scene, true), 1);
}

float4 MonoSketchPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float3 scene = tex2D(SceneSampler, texCoord).rgb;
    return float4(Sketch(texCoord, scene, false), 1);
}

technique EdgeDetect { pass P0 { PixelShader = compile ps_3_0 EdgeDetectPS(); } }
technique EdgeDetectColorSketch { pass P0 { PixelShader = compile ps_3_0 EdgeDetectColorSketchPS(); } }
technique EdgeDetectMonoSketch { pass P0 { PixelShader = compile ps_3_0 EdgeDetectMonoSketchPS(); } }
technique ColorSketch { pass P0 { PixelShader = compile ps_3_0 ColorSketchPS(); } }
technique MonoSketch { pass P0 { PixelShader = compile ps_3_0 MonoSketchPS(); } }
