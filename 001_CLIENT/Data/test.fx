// Svetlo hry: smerove a ambientni svetlo, material (placeholder efekt; stand-in DirectX ho jen nacte)
float4 ligDir = float4(0.5f, -1.0f, 0.5f, 0.0f);
float4 ligAmb = float4(0.3f, 0.3f, 0.3f, 1.0f);
float4 matSpecular = float4(1.0f, 1.0f, 1.0f, 1.0f);
float4 matDifuse = float4(1.0f, 1.0f, 1.0f, 1.0f);
technique tec0 { pass p0 { Lighting = true; } }
