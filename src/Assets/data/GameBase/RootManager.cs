/*
 * Holds a node graph of scenes and plays through it at run time. NodeEditData is a
 * ScriptableObject that holds the Node list and the lookup tables: save titles, scene types and
 * event class names. Each Node wraps a RootManagerDataNode whose outNode slots name target node
 * ids. NodeEditDataSave copies this graph into a plain serializable form and restores it. In
 * Start, RootManager loads the NodeEditData asset from Resources once and reads the current node
 * id from the RootManagerSaveSet held by gameDatas.Instance. Depending on mode, it runs node and
 * scene events, loads a scene asynchronously, or sets a new id and reloads "RootManagerStart".
 * RootManagerEvent unpacks the argument array that Start passes to events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Xml.Serialization;
using System.Linq;

namespace RootManagers {
	/// <summary>
	/// Root Manager で使用するノード間の編集やシーンの情報を格納するクラス
	/// </summary>
	[Serializable]
	public class Node {
		/// <summary>
		/// Editor position of the node in serializable form. The Position property converts it to
		/// and from Vector2.
		/// </summary>
		public Vector2Serializer position;
		// Node.Position
		
		public RootManagerDataNode data;

		private NodeEditData m_owner {
			get {
				// Resolves to whichever NodeEditData was constructed last, so Targets only finds
				// nodes held in that instance.
				return NodeEditData.Instance;
			}
		}

		// コンストラクタ
		public Node(float x, float y, RootManagerDataNode da) {
			// The data is copied, outNode list included, so later edits to the argument do not
			// reach this node.
			data = new RootManagerDataNode (da);
			position = new Vector2Serializer (x, y);
		}
		
		// プロパティ
		public Vector2 Position {
			get {
				return position.toVector2 ();
			}
			set {
				position = new Vector2Serializer(value);
			}
		}

		public ReadOnlyCollection<Node> Targets {
			get {
				// A new list is built on every get, with one entry per outNode slot. A slot whose
				// id matches no node, such as -1 after a delete, gives a null entry, so a caller
				// must expect nulls.
				List<Node> r = new List<Node>();
				foreach(var d in data.outNode) {
					r.Add(m_owner.findNodes(d.id));
				}
				return r.AsReadOnly();
			}
		}

		// 指定のノードと接続
		public void ConnectTo(Node target, int n) {
			// 既につながっているか
			if(data.outNode.FindIndex((OutNodes a) => a.id == target.data.id) != -1) {
				// A target that is already linked from any slot is ignored, so one node never
				// lists the same target twice.
				return;
			}
			
			// An existing slot n is overwritten. If n is at or past the count, a new slot named
			// "next" is appended instead, so with two slots both n=2 and n=5 become slot 2.
			if(n < data.outNode.Count) {
				data.outNode[n].id = target.data.id;
				Debug.Log("ConnectTo= " + n);
			} else {
				data.outNode.Add(new OutNodes("next",target.data.id));
				Debug.Log("addConnectTo= " + data.outNode.Count);
			}
		}
		
		// 入力端子の位置に矩形を返す
		public Rect getValusTarget(int n, bool b) {
			Vector2 size = RootManager.nodeRect;
			float par = RootManager.nodeRectPar;
			// Rectangle of output slot n: slot 0 sits half a row below the centre and each later
			// slot one row lower, all scaled by nodeRectPar. At position (100,50), n=1 and par 1
			// this gives (35,80,130,20).
			return new Rect((position.x - size.x*0.5f) * par, (position.y + size.y*0.5f + size.y*n)*par, size.x * par, size.y * par);
		}
		// タイトルの矩形
		public Rect getHeadRect() {
			Vector2 size = RootManager.nodeRect;
			float par = RootManager.nodeRectPar;
			// Title rectangle centred on the node and shifted 2 units left; at position (100,50)
			// and par 1 this gives (33,40,130,20).
			return new Rect((position.x - 2 - size.x*0.5f) * par, (position.y - size.y*0.5f) * par, size.x * par, size.y * par);
		}
		// ターゲット削除
		public void delTargets(Node n) {
			// Only the first slot that points at n is cleared, and it is set to -1 rather than
			// removed so the later slot indices don't shift. Since ConnectTo refuses duplicate
			// targets, one match is the normal case.
			for(int i = 0; i < data.outNode.Count; i++) {
				if(data.outNode[i].id.Equals(n.data.id)) {
					data.outNode[i].id = -1;
					break;
				}
			}
		}

		public void OnGUI() {
		}
		
		// ドラッグ中
		public void DrugDrawConnection(Vector2 from, Vector2 to, int ct) {
		}
	}
	
	/// <summary>
	/// Rect 構造体のSerializer
	/// </summary>
	[Serializable]
	public class RectSerializer {
		public float x, y, w, h;
		
		public RectSerializer() {
			x = 0.0f; y = 0.0f; w = 0.0f; h = 0.0f;
		}
		
		public RectSerializer(float x, float y, float w, float h) {
			this.x = x; this.y = y; this.w = w; this.h = h;
		}
		public RectSerializer(RectSerializer d) {
			this.x = d.x; this.y = d.y; this.w = d.w; this.h = d.h;
		}
		public RectSerializer(Rect d) {
			this.x = d.x; this.y = d.y; this.w = d.width; this.h = d.height;
		}
		
		public Rect toRect() {
			return new Rect(x,y,w,h);
		}
	}

	/// <summary>
	/// Root Manager で使用するノードシーンのデータ
	/// </summary>
	[Serializable]
	public class NodeEditData : ScriptableObject {
		// ハンドル用
		public Node selection;
		public Node tagetSelection;	// ドラッグ先
		public int connecting;	// ドラッグ経路
		
		// IDカウンター
		public int idcounter;
		
		public List<Node> nodes;
		
		public List<string>		saveTitle;
		
		public List<NodeType> sceneTypes;
		
		public List<string> selectNames;
		
		public List<string>		eventClass;
		
		public bool viewMemo;
		
		/// <summary>
		/// Fixed palette of 19 colours; entry 0 is white.
		/// </summary>
		public Color[] groupColors = new Color[]{Color.white, 
			new Color(0.5f,0.5f,1.0f), new Color(0.8f,0.5f,1.0f),
			new Color(0.5f,0.8f,1.0f), new Color(0.8f,0.8f,1.0f),
			new Color(1.0f,0.5f,0.5f), new Color(1.0f,0.8f,0.5f),
			new Color(1.0f,0.5f,0.8f), new Color(1.0f,0.8f,0.8f),
			new Color(0.5f,1.0f,0.5f), new Color(0.8f,1.0f,0.5f),
			new Color(0.5f,1.0f,0.8f), new Color(0.8f,1.0f,0.8f),
			new Color(0.5f,1.0f,1.0f), new Color(0.8f,1.0f,1.0f),
			new Color(1.0f,0.5f,1.0f), new Color(1.0f,0.8f,1.0f),
			new Color(1.0f,1.0f,0.5f), new Color(1.0f,1.0f,0.8f)
		};

		/// <summary>
		/// One scene type entry. Start uses Files as the default scene to load and Events as the
		/// event name passed to sceneEvent, picking the entry by RootManagerDataNode.sceneType.
		/// </summary>
		[Serializable]
		public class NodeType {
			public string Types;
			public string Events;
			public string Files;
			public NodeType() {
				Types = string.Empty;
				Events = string.Empty;
				Files = string.Empty;
			}
			public NodeType(NodeType d) {
				Types = d.Types;
				Events = d.Events;
				Files = d.Files;
			}
		}

		private static NodeEditData m_instance;

		public NodeEditData() {
			selection = null;
			tagetSelection = null;	// ドラッグ先
			connecting = -1;	// ドラッグ経路
			
			// IDカウンター
			idcounter = 0;
			
			nodes = new List<Node>();
			
			saveTitle = new List<string>();
			
			sceneTypes = new List<NodeType>();
			
			selectNames = new List<string>();
			
			eventClass = new List<string>();

			// Every construction replaces the static instance, so Instance and Node.Targets see
			// the most recently built NodeEditData.
			m_instance = this;
		}

		public static NodeEditData Instance {
			get {
				return m_instance;
			}
		}

		public Node findNodes(int id) {
			// Linear search by data id; null when no node has that id, which Start takes to mean
			// there is nothing to run.
			int n = nodes.FindIndex ((Node a) => a.data.id == id);
			if(n != -1) return nodes[n];
			else return null;
		}
		
		public Node nodeCreate(float x, float y, string nm) {
			// Ids come from idcounter and are never handed out twice, even after deletes, because
			// the counter only grows. The first node gets 0. NodeEditDataSave keeps the counter so
			// this holds across a save and a load.
			RootManagerDataNode t = new RootManagerDataNode(idcounter);
			t.Name = nm;
			Node r = new Node(x,y,t);
			nodes.Add(r);
			idcounter++;
			return r;
		}
		public void nodeDelete(Node ts) {
			// 削除ノード検索
			int n = nodes.FindIndex((Node nd) => nd == ts);
			// Links from every node to ts are cleared before ts is removed. If ts is not in the
			// list nothing changes and the log shows -1.
			if(n != -1) {
				// 削除ノード
				foreach(Node tmp in nodes) {
					tmp.delTargets(ts);
				}
				nodes.RemoveAt(n);
			}
			Debug.Log("Delete= " + n);
		}
	}
	
	/// <summary>
	/// Root Manager で使用する保存用のノードシーンのデータ
	/// </summary>
	[Serializable]
	public class NodeEditDataSave {
		public int idcounter;
		public List<nodesave> nodes;
		public List<string> saveTitle;
		public List<NodeEditData.NodeType> sceneTypes;
		public List<string>		eventClass;

		public NodeEditDataSave() {
			nodes = new List<NodeEditDataSave.nodesave>();
			saveTitle = new List<string>();
			sceneTypes = new List<NodeEditData.NodeType>();
			eventClass = new List<string>();
		}
		// 受け取りコンストラクタ
		public NodeEditDataSave(NodeEditData d) {
			// Lists and NodeType entries get new containers here, so later adds or removes in the
			// editor data don't change what is saved.
			idcounter = d.idcounter;
			nodes = new List<NodeEditDataSave.nodesave>();
			foreach(var n in d.nodes) {
				nodes.Add(new NodeEditDataSave.nodesave(n));
			}
			saveTitle = new List<string>(); saveTitle.AddRange(d.saveTitle);
			sceneTypes = new List<NodeEditData.NodeType>();
			foreach(var n in d.sceneTypes) {
				sceneTypes.Add(new NodeEditData.NodeType(n));
			}
			eventClass = new List<string>(); eventClass.AddRange(d.eventClass);
		}
		
		/// <summary>
		/// Rebuilds the editor data from the saved form. Each Node constructor copies its
		/// RootManagerDataNode, so the loaded nodes are separate from this save object.
		/// </summary>
		public void set(NodeEditData d) {
			d.idcounter = idcounter;
			d.nodes = new List<Node>();
			foreach(var n in nodes) {
				d.nodes.Add(new Node(n.position.x,n.position.y,n.data));
			}
			d.saveTitle = new List<string>(); d.saveTitle.AddRange(saveTitle);
			d.sceneTypes = new List<NodeEditData.NodeType>();
			foreach(var n in sceneTypes) {
				d.sceneTypes.Add(new NodeEditData.NodeType(n));
			}
			d.eventClass = new List<string>(); d.eventClass.AddRange(eventClass);
		}
		
		// 保存ノードリスト
		public class nodesave {
			public Vector2Serializer position;
			
			public RootManagerDataNode		data;
			
			public nodesave() {
			}
			// 格納コンストラクタ
			public nodesave(Node n) {
				position = n.position;
				data = n.data;
			}
		}
	}

	/// <summary>
	/// Root Manager で使用するノードシーン間のセーブ情報
	/// </summary>
	[Serializable]
	public class RootManagerSaveSet {
		/// <summary>
		/// Run-time progress through the graph. Start keeps it in step: id is the current node,
		/// goNode the next, prevNode the one before, and snapNode the return point for snap jumps.
		/// over names the output to take, debug is the node that mode 99 jumps to, and isNode lists
		/// the visited ids. status is set by Start from 1 to 6 as a node is handled; 6 means the
		/// node had no usable output.
		/// </summary>
		public string NodeName;
		public int id;
		public int loadmode;
		public int status;
		public string loadSceneName;
		public string SaveName;
		public string SaveSubName;
		public string over;
		public int goNode;
		public int prevNode;
		public int snapNode;
		public int debug;
		
		public List<int> isNode;
		
		public RootManagerSaveSet() {
			NodeName = string.Empty;
			id = 0;
			loadmode = 0;	// ロードの種類
			status = 0;		// 状態
			loadSceneName = string.Empty;
			SaveName = string.Empty;
			SaveSubName = string.Empty;
			over = string.Empty;
			// -1 marks "no node" for these links until Start fills them in.
			goNode = -1;
			prevNode = -1;
			snapNode = -1;
			debug = -1;
			isNode = new List<int>();
		}
	}

	/// <summary>
	/// Root Manager　本体スクリプト
	/// </summary>
	public class RootManager : MonoBehaviour {
		// シーンの切り替えタイミングにStartが呼ばれるモード
		public int mode;
		
		/// <summary>
		/// Shared with gameDatas.Instance, so changes made here carry over to the next
		/// "RootManagerStart" load.
		/// </summary>
		private gameDatas m_gdata;
		private RootManagerSaveSet m_rmsav;
		public static bool isStart = false;
		/// <summary>
		/// Static, so the asset is loaded at most once and kept across scene loads.
		/// </summary>
		private static NodeEditData m_nodedatas = null;
		public static Vector2 nodeRect = new Vector2(130.0f,20.0f);
		public static float nodeRectPar = 1.0f;

		public static NodeEditData nodedatas {
			get {
				return m_nodedatas;
			}
		}
		
		private static defaultNodeEventClass	m_nodeEvent;
		public static defaultNodeEventClass nodeEvent {
			get {
				return m_nodeEvent;
			}
		}
		
		private static defaultRootClass	m_sceneEvent;
		public static defaultRootClass sceneEvent {
			get {
				return m_sceneEvent;
			}
		}
		
		/// <summary>
		/// Start does all the work for the node named by m_rmsav.id. The value of mode picks what
		/// happens: 0 starts a graph, 1 handles a node and loads its scene or moves on, 2 moves on,
		/// and 99 returns from a debug jump.
		/// </summary>
		void Start() {
			isStart = true;
			
			/// ノードデータの読み込み
			if(m_nodedatas == null) {
				m_nodedatas = Resources.Load<NodeEditData>("NodeEditData");
			}
			
			// デフォルトゲームデータの取得
			m_gdata = gameDatas.Instance;
			m_rmsav = m_gdata.rootManagerSave;
			
			// 各クラスの設定
			if(m_nodeEvent == null) {
				m_nodeEvent = new defaultNodeEventClass();
			}
			if(m_sceneEvent == null) {
				m_sceneEvent = new defaultRootClass();
			}
			
			foreach(var ec in m_nodedatas.eventClass) {
				Component t = this.gameObject.GetComponent(ec);
				if(t == null) {
				}
			}
			
			Debug.Log ("RootManager.Start --> " + m_rmsav.id);
			
			// If the id names no node, Start only hides the canvas image and does nothing else.
			Node n = m_nodedatas.findNodes(m_rmsav.id);
			RootManagerDataNode d = n != null ? n.data : null;
			
			if (m_CanvasImage != null) {
				// The loading image is hidden first and shown again only when the node sets
				// loadImage.
				m_CanvasImage.gameObject.SetActive(false);
			}
			
			if(d != null) {
				switch(mode) {
				case 0:
					if (d.loadImage && m_CanvasImage != null) {
						m_CanvasImage.gameObject.SetActive(true);
						if(m_CanvasImage != null && d.loadImageFile != string.Empty) {
							m_CanvasImage.GetComponent<Image>().sprite = binaryLoad.Load<Sprite>(d.loadImageFile, binaryLoad.LoadType.Auto);
						}
					}

					// 固定化しているオブジェクトのチェック
					gameDatas.Instance.saveloadUserCheckAll();
					
					SetIsNode(m_rmsav);
					// 処理フラグ
					m_rmsav.status = 1;
					// ノード名セット
					m_rmsav.NodeName = d.Name;
					m_rmsav.loadSceneName = d.sceneName;
					// Save title index 0 leaves SaveName as it was; any other index must be valid
					// in saveTitle.
					if(d.saveTitle != 0) {
						m_rmsav.SaveName = m_nodedatas.saveTitle[d.saveTitle];
					}
					// イベント実行
					m_nodeEvent.callFunction(d.nodeEvent,
					                         new object[]{m_rmsav, d, coreEventClassBase.EventType.Init});
					
					// 処理フラグ
					m_rmsav.status = 2;
					// ロード開始
					if (m_rmsav.loadSceneName != string.Empty) {
						// Mode 0 loads the node's own scene only when sceneName is set; otherwise
						// the Init event alone decides what happens next.
						StartCoroutine(loadStart());
					}
					
					// A new run starts with prevNode 0 and no snap return point.
					m_rmsav.prevNode = 0;
					m_rmsav.snapNode = -1;
					break;
				case 1:
					if (d.loadImage && m_CanvasImage != null) {
						m_CanvasImage.gameObject.SetActive(true);
						if(m_CanvasImage != null && d.loadImageFile != string.Empty) {
							m_CanvasImage.GetComponent<Image>().sprite = binaryLoad.Load<Sprite>(d.loadImageFile, binaryLoad.LoadType.Auto);
						}
					}
					SetIsNode(m_rmsav);
					// 処理フラグ
					m_rmsav.status = 3;
					// セーブのタイトル名
					if(d.saveTitle != 0) {
						m_rmsav.SaveName = m_nodedatas.saveTitle[d.saveTitle];
					}
					// ノード名セット
					m_rmsav.NodeName = d.Name;
					
					// 分岐先がスナップのとき
					// いくらループさせてもいいように異なるシーンを読みに行く
					if(d.snapNode == 2) {
						Debug.Log ("RootManager.Next " + m_rmsav.id + " --> " + m_rmsav.snapNode);
						m_rmsav.prevNode = m_rmsav.id;
						m_rmsav.id = m_rmsav.snapNode;
						Application.LoadLevel("RootManagerStart");
						break;
					}
					
					if(d.outNode.Count > 0) {
						// By default the next node is the first output; events or over may change
						// it later.
						m_rmsav.goNode = d.outNode[0].id;
					}
					// 次へに対してスナップした場合
					if(d.snapNode == 1) {
						/// 前回のノードに戻す
						m_rmsav.snapNode = m_rmsav.prevNode;
					}
					
					bool eventSkip = d.skipScreen;
					
					/// UIなど基本的なセットアップが終わった後のイベントをスキップ
					if (!m_gdata.onLoaded) {
						// The Pre event runs only when onLoaded is false. Its result is read as a
						// nullable int, so a null or non-int result counts as 0, and only a
						// positive value skips the scene.
						int ret = m_nodeEvent.callFunction(d.nodeEvent, new object[]{m_rmsav, d, coreEventClassBase.EventType.Pre}) as int? ?? 0;
						if(ret > 0) {
							eventSkip = true;
						}
					}
					
					Debug.Log("eventSkip1= " + eventSkip);
					// The scene comes from the node's scene type and is replaced by the node's own
					// sceneName when that is set. d.sceneType must be a valid index into
					// sceneTypes.
					m_rmsav.loadSceneName = m_nodedatas.sceneTypes[d.sceneType].Files;
					if(d.sceneName != string.Empty) {
						m_rmsav.loadSceneName = d.sceneName;
					}
					Debug.Log("loadSceneName= [" + m_rmsav.loadSceneName + "]");
					if(m_rmsav.loadSceneName == string.Empty) {
						// With no scene to load, the node is treated as skipped and moves straight
						// on.
						eventSkip = true;
					}
					Debug.Log("eventSkip2= " + eventSkip);
					
					// ロードシーンのイベントを実行
					if(!eventSkip) {
						int? ret = m_sceneEvent.callFunction(m_nodedatas.sceneTypes[d.sceneType].Events, 
						                                     new object[]{m_rmsav, d, coreEventClassBase.EventType.Scene}) as int?;
						
						// A positive result from the Scene event also skips loading; null counts
						// as 0.
						if(ret.GetValueOrDefault() > 0) {
							eventSkip = true;
						}
					}
					
					if(!eventSkip) {
						// Status 4 means the scene load has started; the node moves on later, when
						// the graph is next entered.
						m_rmsav.status = 4;
						m_gdata.onLoaded = false;
						StartCoroutine(loadStart());
					}
					else {
						// An output id of 0 or below counts as no output, so a disconnected slot
						// (-1) ends the run with status 6. This also means a link to node id 0 is
						// never followed here.
						if(d.outNode.Count > 0 && d.outNode[0].id > 0) {
							m_gdata.onLoaded = false;
							// 処理フラグ
							m_rmsav.status = 5;
							m_rmsav.goNode = d.outNode[0].id;
							
							// 出力ノードがあるときイベント実行
							m_nodeEvent.callFunction(d.nodeEvent, new object[]{m_rmsav, d, coreEventClassBase.EventType.Post});
							
							// デスティニー分岐
							if(m_rmsav.over != string.Empty) {
								m_rmsav.goNode = d.GetNodeId(m_rmsav.over);
							}
							m_rmsav.over = string.Empty;
							// ノードを進める
							Debug.Log ("RootManager.Next " + m_rmsav.id + " --> " + m_rmsav.goNode);
							m_rmsav.prevNode = m_rmsav.id;
							m_rmsav.id = m_rmsav.goNode;
							// The new id takes effect when "RootManagerStart" loads again.
							Application.LoadLevel("RootManagerStart");
						}
						else {
							m_gdata.onLoaded = false;
							// 処理終了フラグ
							m_rmsav.status = 6;
						}
					}
					
					break;
				case 2:
					/// ユーザースキップわ消して常にスキップ禁止
					if(d.outNode.Count > 0 && d.outNode[0].id > 0) {
						// 処理フラグ
						m_rmsav.status = 5;
						m_rmsav.goNode = d.outNode[0].id;
						
						// 出力ノードがあるときイベント実行
						m_nodeEvent.callFunction(d.nodeEvent, new object[]{m_rmsav, d, coreEventClassBase.EventType.Post});
						
						// デスティニー分岐
						if(m_rmsav.over != string.Empty) {
							m_rmsav.goNode = d.GetNodeId(m_rmsav.over);
						}
						m_rmsav.over = string.Empty;
						// ノードを進める
						Debug.Log ("RootManager.Next " + m_rmsav.id + " --> " + m_rmsav.goNode);
						m_rmsav.prevNode = m_rmsav.id;
						m_rmsav.id = m_rmsav.goNode;
						Application.LoadLevel("RootManagerStart");
					}
					else {
						// 処理終了フラグ
						m_rmsav.status = 6;
					}
					break;
				case 99:
					m_rmsav.status = 1;
					m_rmsav.NodeName = d.Name;
					m_rmsav.loadSceneName = d.sceneName;
					// Unlike modes 0 and 1, this uses saveTitle even for index 0.
					m_rmsav.SaveName = m_nodedatas.saveTitle[d.saveTitle];
					
					m_nodeEvent.callFunction(d.nodeEvent, new object[]{m_rmsav, d, coreEventClassBase.EventType.End});
					
					// Goes back to the node stored in debug and clears it to -1 so the jump
					// happens once.
					m_rmsav.id = m_rmsav.debug;
					m_rmsav.debug = -1;
					Application.LoadLevel("RootManagerStart");
					break;
				}
			}
		}
		
		[SerializeField]
		private Image m_CanvasImage;		// キャンバス下に直貼りのイメージ
		
		[SerializeField]
		private Image m_progressBar;		// ロード進捗バー

		/// <summary>
		/// シーンのロードを開始するコルーチン
		/// </summary>
		IEnumerator loadStart() {
			// With activation held back, Unity stops the reported progress at 0.9. The loop
			// therefore ends once loading is complete, and the bar only shows 0 to 0.9.
			AsyncOperation async = Application.LoadLevelAsync(m_rmsav.loadSceneName);
			async.allowSceneActivation = false;
			
			while (async.progress < 0.9f) {
				if(m_progressBar != null) {
					m_progressBar.fillAmount = async.progress;
				}
				yield return new WaitForEndOfFrame();
			}
			
			// The finished load stays on screen for one more second before the scene is activated.
			yield return new WaitForSeconds(1.0f);
			
			async.allowSceneActivation = true;
			yield return null;
		}

		void Update() {
			FullScreenCheck ();
		}

		/// <summary>
		/// Each id is recorded once, in the order of first visit; repeat visits are ignored.
		/// </summary>
		public void SetIsNode(RootManagerSaveSet nd) {
			if(nd.isNode.Contains(nd.id)) {
				return;
			}
			nd.isNode.Add(nd.id);
		}

		public static void goRootNode() {
			Application.LoadLevel("RootManagerEnd");
		}

		/// <summary>
		/// Only stores the name; it is used the next time Start moves on from a node.
		/// </summary>
		public static void nextRootNode(string n) {
			RootManagerSaveSet r = gameDatas.Instance.rootManagerSave;
			r.over = n;
		}

		/// <summary>
		/// Runs every frame from Update. Full screen keeps the current size, and windowed mode
		/// always returns to 1280x720, both at 60 Hz.
		/// </summary>
		public static void FullScreenCheck() {
			if(Screen.fullScreen) {
				Screen.SetResolution(Screen.width,Screen.height,true,60);
			} else {
				Screen.SetResolution(1280,720,false,60);
			}
		}
	}

	[Serializable]
	public class OutNodes {
		public string name;
		public string memo;
		public int id;
		
		public OutNodes() {
			name = string.Empty;
			memo = string.Empty;
			// Id -1 marks a slot with no target, as set here and by Node.delTargets.
			id = -1;
		}
		public OutNodes(string n, int i) {
			name = n;
			id = i;
			memo = string.Empty;
		}
		public OutNodes(OutNodes d) {
			name = d.name;
			id = d.id;
			memo = d.memo;
		}
	}

	/// <summary>
	/// ノードシーン情報格納クラス
	/// </summary>
	[Serializable]
	public class RootManagerDataNode {
		// Node index
		public int			id;
		
		public int			group;
		
		// Node/Node.Name
		public string		Name = string.Empty;
		public List<OutNodes>	outNode;
		
		/// <summary>
		/// Index into NodeEditData.saveTitle; 0 leaves the save title unchanged in modes 0 and 1.
		/// </summary>
		public int		saveTitle;
		public string	Tags = string.Empty;
		
		public string	sceneEvent = string.Empty;
		public string	sceneName = string.Empty;
		/// <summary>
		/// Index into NodeEditData.sceneTypes, used by mode 1 to find the default scene file and
		/// the Scene event name.
		/// </summary>
		public int		sceneType;
		
		public List<string>		options;
		public List<string>		sceneOptions;
		public string			nodeEvent = string.Empty;
		// 読み込み時の画像有無
		public bool				loadImage;
		public string			loadImageFile = string.Empty;
		// スナップ時の設定
		public int				snapNode;
		// スキップが可能かどうか
		public bool				skipScreen;
		// メモ
		public string			memo = string.Empty;
		
		// コンストラクタ
		public RootManagerDataNode() {
			id = 0;
			group = 0;
			Name = string.Empty;
			outNode = new List<OutNodes>();
			saveTitle = 0;
			Tags = string.Empty;
			sceneEvent = string.Empty;
			sceneName = string.Empty;
			sceneType = 0;
			options = new List<string>();
			sceneOptions = new List<string>();
			nodeEvent = string.Empty;
			loadImage = false;
			loadImageFile = string.Empty;
			snapNode = 0;
			skipScreen = false;
			memo = string.Empty;
		}
		// コンストラクタ
		public RootManagerDataNode(int i) {
			id = i;
			group = 0;
			Name = string.Empty;
			outNode = new List<OutNodes>();
			saveTitle = 0;
			Tags = string.Empty;
			sceneEvent = string.Empty;
			sceneName = string.Empty;
			sceneType = 0;
			options = new List<string>();
			sceneOptions = new List<string>();
			nodeEvent = string.Empty;
			loadImage = false;
			loadImageFile = string.Empty;
			snapNode = 0;
			skipScreen = false;
			memo = string.Empty;
		}
		// コピーコンストラクタ
		public RootManagerDataNode(RootManagerDataNode d) {
			id = d.id;
			group = d.group;
			Name = d.Name;
			// Lists are copied element by element, so the copy's outNode slots can be changed
			// without touching the source.
			outNode = new List<OutNodes>();
			foreach(var n in d.outNode) {
				outNode.Add(new OutNodes(n));
			}
			saveTitle = d.saveTitle;
			Tags = d.Tags;
			sceneEvent = d.sceneEvent;
			sceneName = d.sceneName;
			sceneType = d.sceneType;
			options = new List<string>(); 
			foreach(var n in d.options) {
				options.Add(n);
			}
			sceneOptions = new List<string>();
			foreach(var n in d.sceneOptions) {
				sceneOptions.Add(n);
			}
			nodeEvent = d.nodeEvent;
			loadImage = d.loadImage;
			loadImageFile = d.loadImageFile;
			snapNode = d.snapNode;
			skipScreen = d.skipScreen;
			memo = d.memo;
		}
		
		public int GetNodeId(string name) {
			// Takes the first output with that name and returns 0 when none matches; Start then
			// uses 0 as the next id.
			int n = outNode.FindIndex((a) => a.name == name);
			if(n != -1) return outNode[n].id;
			else return 0;
		}
	}
	
	/// <summary>
	/// RootManager 専用のイベントクラス
	/// </summary>
	public class RootManagerEvent : coreEventClassBase {
		
		protected RootManagerSaveSet	m_savenode;
		protected RootManagerDataNode	m_node;
		protected EventType m_type;

		public RootManagerEvent() {
		}

		/// <summary>
		/// arg must hold the save set, the node and the event type in that order, as Start passes
		/// them. They are kept in fields so that handlers run by execFunction, and SetGoNode, can
		/// use them.
		/// </summary>
		public override int callFunction(string name, object[] arg = null, object[] option = null) {
			m_savenode = (RootManagerSaveSet)arg[0];
			m_node = (RootManagerDataNode)arg[1];
			m_type = (EventType)arg[2];
			return execFunction(name, option);	
		}
		
		public int SetGoNode(string name) {
			// Returns -1 until callFunction has stored a save set and a node; otherwise it sets
			// goNode the same way as a name stored through nextRootNode.
			if(m_savenode != null && m_node != null) {
				m_savenode.goNode = m_node.GetNodeId(name);
				return 0;
			}
			return -1;
		}
	}
}
