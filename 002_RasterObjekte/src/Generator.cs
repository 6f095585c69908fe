/*
 * Builds the level piece by piece. Whenever a piece is activated, each of its open connections
 * gets a randomly chosen prefab. The prefab is turned and moved to meet that connection and is
 * kept only if it does not collide; otherwise an endcap closes the connection. Pieces that start
 * activating may spawn an enemy or another object, picked by weight, with one definition always
 * chosen first. The candidate stack is refilled for each connection, and once GameController sets
 * AlwaysTryWin the win piece goes on top until it has been placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Ice;
using Ice.Extensions;

public class Generator : MonoBehaviour {
	[Serializable]
	public class SpawnDefinition {
		public bool empty;
		public bool guaranteeFirst;
		public GameObject objectToSpawn;
		public float weight;

		public bool spawnInFinalPosition;
	}

	public Player player;
	public Vector3 spawnPosition = new Vector3(-100, -100, -100);
	public GameObject endcapPrefab;
	public Piece[] pieces;
	public Piece origin;
	public Piece winPiece;
	public PathController pathController;
	public SpawnDefinition[] spawnDefinitions;

	private Tuple<float, SpawnDefinition>[] weightedDefinitions;
	private SpawnDefinition firstDef;
	private GameController gc;
	private bool spawnedWinPiece = false;

	// Start is called before the first frame update
	void Start() {
		gc = GameController.Find();

		// Thresholds are cumulative weights divided by their total: weights 1 and 3 give 0.25 and
		// 1.0.
		var sum = spawnDefinitions.Sum(def => def.weight);
		var acc = 0f;
		weightedDefinitions = spawnDefinitions.Select(def => {
			acc += def.weight;
			return new Tuple<float, SpawnDefinition>(acc / sum, def);
		}).ToArray();

		// First throws if no definition has guaranteeFirst set.
		firstDef = spawnDefinitions.First(def => def.guaranteeFirst);

		PopulateNextPieces();

		PieceActivated(origin);
	}

	#region Debug
	public bool debugNaming;
	private Stack<Piece> nextPieces;
	private IEnumerator routine;

	private int pieceCount = 0;

	[ExposeMethod]
	public void DebugGenerateNext() {
		PopulateNextPieces();
		var connection = DebugGetFirstOpenConnection();
		// Only stores the routine; DebugStep advances it one yield at a time.
		routine = Generate(connection);
	}

	[ExposeMethod]
	public void DebugStep() {
		if (routine != null) {
			routine.MoveNext();
		}
	}

	[ExposeMethod]
	public void Cleanup() {
		// Children are gathered first because destroying them during the index loop would shift
		// the indices.
		var children = new GameObject[this.transform.childCount];
		for (var i = 0; i < this.transform.childCount; i++) {
			children[i] = this.transform.GetChild(i).gameObject;
		}

		foreach (var child in children) {
			if (child.name == "Origin") {
				continue;
			}
			DestroyImmediate(child);
		}
	}
	#endregion

	public void PieceStartActivating(Piece piece) {
		if (piece.SpawnPoint == null) {
			return;
		}

		var def = SelectSpawnDefinition();
		if (def != null) {
			Debug.Log("Selected " + (def.empty ? "nothing" : def.objectToSpawn.name));
			if (!def.empty) {
				var pos = piece.SpawnPoint.transform.position;
				if (def.spawnInFinalPosition) {
					// The object is a child of the piece, so it moves with the piece afterwards.
					pos += Vector3.up * Piece.pieceHiddenDepth;
				}
				var enemy = Instantiate(def.objectToSpawn, pos, Quaternion.identity, piece.transform).GetComponent<Enemy>();

				if (enemy != null) {
					gc.NotifyEnemySpawned(enemy);
				}
			}
		}
	}

	public void PieceActivated(Piece piece) {
		StartCoroutine(GenerateAllConnectionsRoutine(piece));

		pathController.PieceActivated(piece);
		gc.NotifyPieceActivated(piece);
	}

	private static readonly System.Random random = new System.Random();

	private SpawnDefinition SelectSpawnDefinition() {
		if (firstDef != null) {
			var def = firstDef;
			firstDef = null;
			return def;
		}

		// NextDouble is in [0,1). With thresholds 0.25 and 1.0, a value of 0.3 picks the second
		// definition. Null comes back only if no threshold reaches val, for example when all
		// weights are zero and the thresholds are NaN.
		double val = random.NextDouble();
		foreach (var t in weightedDefinitions) {
			if (val <= t.Item1) {
				return t.Item2;
			}
		}
		return null;
	}

	private IEnumerator GenerateAllConnectionsRoutine(Piece piece) {
		var openConnections = piece.GetOpenConnections();
		foreach (var connection in openConnections) {
			PopulateNextPieces();
			// Waits for each connection in turn, so only one candidate piece is being placed at a
			// time.
			yield return StartCoroutine(Generate(connection));
		}
	}

	private IEnumerator Generate(Connection connection) {
		var ok = false;
		var wasWinPiece = false;
		while (!ok && nextPieces.Count > 0) {
			var piece = SpawnRandomPiece(out wasWinPiece);
			var openConnections = piece.GetOpenConnections();
			foreach (var newConnection in openConnections.Shuffled()) {
				// Turns the piece so the new connection faces opposite the target one. The angle
				// is taken from the current facings, so turns left over from earlier tries do not
				// add up.
				float rotation = (-connection.transform.forward).ForwardOffset() - newConnection.transform.forward.ForwardOffset();

				piece.transform.Rotate(Vector3.up, rotation);

				var diff = connection.transform.position - newConnection.transform.position;
				var newPosition = piece.transform.position + diff;
				piece.transform.position = newPosition;
				// Waits one physics step so the moved colliders are updated before IsColliding
				// checks them.
				yield return new WaitForFixedUpdate();

				if (!piece.IsColliding(newPosition, connection.transform.parent.gameObject)) {
					connection.MarkConnected(newConnection);
					ok = true;
					break;
				}
			}

			if (ok) {
				piece.PushDown();
				if (wasWinPiece) {
					spawnedWinPiece = true;
				}
				break;
			}

			// A piece that fits nowhere is destroyed, and the next prefab in the stack is tried.
			Destroy(piece.gameObject);
		}

		// Reached only when the stack ran out without a fit.
		if (!ok) {
			connection.DeadEnd = true;
			connection.MarkDeadEnd(endcapPrefab);
		}
	}

	private Connection DebugGetFirstOpenConnection() {
		var connections = GetComponentsInChildren<Connection>();
		foreach (var conn in connections) {
			if (!conn.Connected) {
				return conn;
			}
		}
		return null;
	}

	private void PopulateNextPieces() {
		nextPieces = new Stack<Piece>(pieces.Shuffled());
		if (gc.AlwaysTryWin && !spawnedWinPiece) {
			// Pushed last, so it is popped first.
			nextPieces.Push(winPiece);
		}
	}

	private Piece SpawnRandomPiece(out bool wasWinPiece) {
		if (nextPieces.Count < 1) {
			Debug.LogError("Pieces exhausted!");
		}
		var prefab = nextPieces.Pop();
		// Spawned far away and hidden, under this transform so Cleanup can remove it.
		var piece = Instantiate(prefab, spawnPosition, prefab.transform.rotation, this.transform);
		piece.name = string.Format("World Piece #{0} ({1})", ++pieceCount, prefab.name);
		piece.gameObject.layer = LayerMask.NameToLayer("Piece");
		piece.Hide();
		piece.Gen = this;

		if (debugNaming) {
			piece.gameObject.AppendNameToChildren(string.Format(" (Piece {0})", pieceCount));
		}
		wasWinPiece = prefab == winPiece;
		return piece;
	}
}
