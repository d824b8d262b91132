/*
 * Draws camera-following rain as a single line mesh built once in Start. Each drop is three
 * vertices at one random point in a square of side 2*Range, coloured transparent, opaque,
 * transparent, and all movement is left to the VFX/Rain shader. Update gives that shader a wrapped
 * fall offset every frame. It also passes a target point Range units in front of the main camera
 * and a matrix from current to previous camera space. It then stores this frame's view matrix for
 * the next call. Camera.main must exist whenever Start and Update run.
 */
using System;
using UnityEngine;

namespace Minerel
{
    /// <summary>
    /// 雨を表示するクラス
    /// メインカメラのInstantiateの後に呼び出して使ってください
    /// </summary>
    public class Rain : MonoBehaviour
    {
        /// <summary>
        /// 雨粒表示にメッシュを使用する 頂点数
        ///    - カメラのRange*2 * Range*2 の矩形内部範囲になるべく雨を降らせるようにしたいので大きく取る
        /// </summary>
        [SerializeField]
        public int MaxOfVertices = 256;

        /// <summary>
        /// 雨が降り注ぐ範囲
        ///    - カメラから離すと精度が悪くなるので長く見せたい場合は大きくするよりスケール伸ばしたほうが無難
        ///    - 巨大な雨を降らせたい場合はこの値を大きくしてスケールを落とす
        /// </summary>
        [SerializeField]
        public float Range = 16.0f;

        /// <summary> 雨が降るスピード </summary>
        [SerializeField]
        public float DropSpeed = 0.5f;

        //内部で使用する
        private Vector3[] Vertices;
        /// <summary>
        /// Each raindrop is one line made of three vertices, so the vertex data arrays hold
        /// MaxOfVertices*3 entries and the index array holds MaxOfVertices*4 (two segments per drop).
        /// </summary>
        private int[] Indices;
        private Color[] Colors;
        private Vector2[] UVs;
        /// <summary>
        /// Cached 1/Range, sent to the shader as _RangeR; Range 16 gives 0.0625.
        /// </summary>
        private float InvRange;
        /// <summary>
        /// Accumulated fall offset, kept within [0, 2*Range) by Update.
        /// </summary>
        private float rainMove;
        /// <summary>
        /// View matrix of the previous frame, first captured in Start.
        /// </summary>
        private Matrix4x4 prevVM;
        private MeshRenderer rainMeshRenderer;
        private MeshFilter rainMeshFilter;

        /// <summary>
        /// 終了時にメッシュ、マテリアル、レンダラー情報を削除
        /// </summary>
        private void OnDestroy()
        {
            //メッシュ、マテリアル、レンダラー情報を削除
            if (rainMeshFilter)
            {
                Destroy(rainMeshFilter);
            }
            if (rainMeshRenderer && rainMeshRenderer.material)
            {
                Destroy(rainMeshRenderer.material);
            }
            if (rainMeshRenderer)
            {
                Destroy(rainMeshRenderer);
            }
        }

        /// <summary>
        /// 表示するために必要な各情報を初期化する
        /// </summary>
        private void Start()
        {
            //根本スケールが100倍なのでそれを打ち消し、Zの厚み部分のスケールだけ調整
            transform.localScale = new Vector3(50.0f, 50.0f, 1f);

            //距離から範囲を調整に使うためのプロパティを計算
            InvRange = 1f / Range;

            // 雨粒の表示データを作成
            Vertices = new Vector3[MaxOfVertices * 3]; //雨粒1つにつき3頂点を使用
            // All three vertices of a drop share one position at z 0, so the lines have no length
            // in the mesh itself; any visible length comes from the shader.
            for (int i = 0; i < MaxOfVertices; ++i)
            {
                //ターゲットの周囲に雨を降らせる
                float rx = UnityEngine.Random.Range(-Range, Range);
                float ry = UnityEngine.Random.Range(-Range, Range);

                Vector3 p = new Vector3(rx, ry, 0);

                //実際のデータ計算
                Vertices[i * 3 + 0] = p;
                Vertices[i * 3 + 1] = p;
                Vertices[i * 3 + 2] = p;
            }

            // インデックス割当
            Indices = new int[MaxOfVertices * 4];
            // Each drop gives two line segments, first-to-middle and middle-to-last vertex, so
            // segments never join neighbouring drops.
            for (int i = 0; i < MaxOfVertices; ++i)
            {
                Indices[i * 4 + 0] = i * 3 + 0;
                Indices[i * 4 + 1] = i * 3 + 1;
                Indices[i * 4 + 2] = i * 3 + 1;
                Indices[i * 4 + 3] = i * 3 + 2;
            }

            // カラーデータの作成（指定の頂点に対応した色データ）
            Colors = new Color[MaxOfVertices * 3];
            for (int i = 0; i < MaxOfVertices; ++i)
            {
                // Alpha 0 at both ends and 1 in the middle fades each drop's two segments toward
                // their tips.
                Colors[i * 3 + 0] = new Color(1f, 1f, 1f, 0f);
                Colors[i * 3 + 1] = new Color(1f, 1f, 1f, 1f);
                Colors[i * 3 + 2] = new Color(1f, 1f, 1f, 0f);
            }

            // UVの設定
            UVs = new Vector2[MaxOfVertices * 3];
            for (int i = 0; i < MaxOfVertices; ++i)
            {
                // The third vertex gets UV (0,1) while the first two share (1,0), so the shader
                // can tell the vertices of a drop apart.
                UVs[i * 3 + 0] = new Vector2(1, 0);
                UVs[i * 3 + 1] = new Vector2(1, 0);
                UVs[i * 3 + 2] = new Vector2(0, 1);
            }

            //これらを使ってポリゴンを展開する
            Mesh mesh = new Mesh();
            mesh.name = "Rain";
            mesh.vertices = Vertices;
            mesh.colors = Colors;
            mesh.uv = UVs;
            // Huge bounds keep the mesh from being frustum-culled, since its on-screen positions
            // are produced in the shader.
            mesh.bounds = new Bounds(Vector3.zero, Vector3.one * 100000000); //カメラ外にも描きたいので描画範囲をデカ目に取ったデータ

            //メッシュ準備
            gameObject.AddComponent<MeshFilter>();
            rainMeshFilter = gameObject.GetComponent<MeshFilter>();
            rainMeshFilter.sharedMesh = mesh;
            // Lines topology draws each index pair as one segment, on submesh 0.
            rainMeshFilter.mesh.SetIndices(Indices, MeshTopology.Lines, 0);

            //判定用にvmを取っておく
            prevVM = Camera.main.worldToCameraMatrix;

            //レンダラーの設定
            gameObject.AddComponent<MeshRenderer>();
            rainMeshRenderer = gameObject.GetComponent<MeshRenderer>();
            // The material created here is destroyed in OnDestroy, along with both components
            // added in this method.
            rainMeshRenderer.material = new Material(Shader.Find("VFX/Rain")); //Shaderは置いてるのを使います
            rainMeshRenderer.material.SetFloat("_Range", Range);
            rainMeshRenderer.material.SetFloat("_RangeR", InvRange);
            // _Move is the negated per-frame step, matching the direction in which Update advances
            // rainMove.
            rainMeshRenderer.material.SetFloat("_Move", -DropSpeed);
        }

        /// <summary>
        /// 毎Frame座標と、前回のViewMatrixを渡して計算
        /// </summary>
        private void Update()
        {
            //判定に使用する情報
            Vector3 targetPosition = Camera.main.transform.TransformPoint(Vector3.forward * Range); //追跡対象の計算
            // prevVM times cameraToWorld maps a point in current camera space into last frame's
            // camera space.
            Matrix4x4 prevIM = prevVM * Camera.main.cameraToWorldMatrix; //距離計算用のInvMatrix

            //シェーダー内部で使用するデータをシェーダー側へ渡す
            rainMeshRenderer.material.SetFloat("_MoveTotal", rainMove);
            // The rain square is centred on a point Range units along the camera's forward axis.
            rainMeshRenderer.material.SetVector("_TargetPosition", targetPosition);
            rainMeshRenderer.material.SetMatrix("_PrevInvMatrix", prevIM);

            //次のFrame用に一周期前データを保持
            rainMove -= DropSpeed;
            // Wraps into [0, 2*Range). With Range 16 and DropSpeed 0.5, 0 becomes -0.5, which
            // wraps to 31.5. The step is per frame, so fall speed follows the frame rate.
            rainMove = Mathf.Repeat(rainMove, Range * 2f);
            // Captured after the matrix was sent, so next frame's _PrevInvMatrix compares against
            // this frame's view.
            prevVM = Camera.main.worldToCameraMatrix;
        }
    }
}
