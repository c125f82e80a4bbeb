// The passes of BloomComponent, each drawn as a sprite: BloomExtract keeps what is brighter than
// BloomThreshold, GaussianBlur sums weighted samples along one direction, BloomCombine adds the
// blurred glow onto BaseTexture. Every parameter is set from C#.

#define SAMPLE_COUNT 9

float BloomThreshold;
float2 SampleOffsets[SAMPLE_COUNT];
float SampleWeights[SAMPLE_COUNT];
float BloomIntensity;
float BaseIntensity;
texture BaseTexture;

sampler TextureSampler : register(s0);

sampler BaseSampler = sampler_state
{
    Texture = (BaseTexture);
    MinFilter = Linear;
    MagFilter = Linear;
    AddressU = Clamp;
    AddressV = Clamp;
};

float4 BloomExtractPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(TextureSampler, texCoord);
    return saturate((color - BloomThreshold) / (1 - BloomThreshold));
}

float4 GaussianBlurPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = 0;
    for (int i = 0; i < SAMPLE_COUNT; i++)
        color += tex2D(TextureSampler, texCoord + SampleOffsets[i]) * SampleWeights[i];
    return color;
}

float4 BloomCombinePS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 bloom = tex2D(TextureSampler, texCoord) * BloomIntensity;
    float4 base = tex2D(BaseSampler, texCoord) * BaseIntensity;
    // Darken the base where the glow is, so bright parts do not burn out.
    base *= 1 - saturate(bloom);
    return float4((base + bloom).rgb, 1);
}

technique BloomExtract { pass P0 { PixelShader = compile ps_3_0 BloomExtractPS(); } }
technique GaussianBlur { pass P0 { PixelShader = compile ps_3_0 GaussianBlurPS(); } }
technique BloomCombine { pass P0 { PixelShader = compile ps_3_0 BloomCombinePS(); } }
