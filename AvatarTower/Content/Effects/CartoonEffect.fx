// Shading of the tower's models. Lambert: textured, lit by one fixed light and tinted by
// AmbientLight. NormalDepth: the world normal and the distance from the camera, for the edge
// detection of PostprocessEffect. MonoGame's OpenGL effects lose initial parameter values, so
// the fixed values are constants in the code and every parameter is set from C#.

float4x4 World;
float4x4 View;
float4x4 Projection;
float3 AmbientLight;
bool TextureEnabled;
texture Texture;

sampler TextureSampler = sampler_state
{
    Texture = (Texture);
    MinFilter = Linear;
    MagFilter = Linear;
    MipFilter = Linear;
    AddressU = Wrap;
    AddressV = Wrap;
};

static const float3 LightDirection = float3(0.4, 0.6, 0.7);
static const float DiffuseStrength = 0.6;
static const float FarDistance = 1000;

struct VertexShaderInput
{
    float4 Position : POSITION0;
    float3 Normal : NORMAL0;
    float2 TexCoord : TEXCOORD0;
};

struct LambertVertexOutput
{
    float4 Position : POSITION0;
    float2 TexCoord : TEXCOORD0;
    float Light : TEXCOORD1;
};

struct NormalDepthVertexOutput
{
    float4 Position : POSITION0;
    float4 Color : COLOR0;
};

LambertVertexOutput LambertVS(VertexShaderInput input)
{
    LambertVertexOutput output;
    output.Position = mul(mul(mul(input.Position, World), View), Projection);
    float3 normal = normalize(mul(input.Normal, (float3x3)World));
    output.Light = saturate(dot(normal, normalize(LightDirection)));
    output.TexCoord = input.TexCoord;
    return output;
}

float4 LambertPS(LambertVertexOutput input) : COLOR0
{
    float4 texel = tex2D(TextureSampler, input.TexCoord);
    float4 color = TextureEnabled ? texel : float4(1, 1, 1, 1);
    color.rgb *= AmbientLight + input.Light * DiffuseStrength;
    return color;
}

NormalDepthVertexOutput NormalDepthVS(VertexShaderInput input)
{
    NormalDepthVertexOutput output;
    float4 viewPosition = mul(mul(input.Position, World), View);
    output.Position = mul(viewPosition, Projection);
    float3 normal = normalize(mul(input.Normal, (float3x3)World));
    // Normal from -1..1 into 0..1 in rgb, distance from the camera in alpha.
    output.Color = float4((normal + 1) / 2, -viewPosition.z / FarDistance);
    return output;
}

float4 NormalDepthPS(NormalDepthVertexOutput input) : COLOR0
{
    return input.Color;
}

technique Lambert
{
    pass P0
    {
        VertexShader = compile vs_3_0 LambertVS();
        PixelShader = compile ps_3_0 LambertPS();
    }
}

technique NormalDepth
{
    pass P0
    {
        VertexShader = compile vs_3_0 NormalDepthVS();
        PixelShader = compile ps_3_0 NormalDepthPS();
    }
}
