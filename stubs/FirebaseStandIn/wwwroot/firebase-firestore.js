// Stand-in for the Firebase JS SDK (firebase/firestore) that keeps its data in the browser:
// one window.localStorage key per collection, "firestore-standin/<projectId>/<collection>",
// holding { id: data }. The first use in a browser seeds it from seed.json beside this module.

const seeding = new Map();

export const getFirestore = app => ({ app, prefix: `firestore-standin/${app.options.projectId ?? app.name}/` });
export const collection = (db, name) => ({ db, id: name, path: name });
export const doc = (db, name, id) => ({ db, collection: name, id, path: `${name}/${id}` });

const load = (db, name) => JSON.parse(window.localStorage.getItem(db.prefix + name)) ?? {};
const save = (db, name, docs) => window.localStorage.setItem(db.prefix + name, JSON.stringify(docs));
const snapshot = (id, data) => ({ id, exists: () => data !== undefined, data: () => data && structuredClone(data) });

function seeded(db) {
	const mark = db.prefix + ".seeded";
	if (!seeding.has(mark)) seeding.set(mark, (async () => {
		if (window.localStorage.getItem(mark)) return;
		try {
			const response = await fetch(new URL("./seed.json", import.meta.url));
			if (!response.ok) throw new Error(`HTTP ${response.status}`);
			for (const [name, docs] of Object.entries(await response.json())) save(db, name, { ...docs, ...load(db, name) });
			window.localStorage.setItem(mark, new Date().toISOString());
		} catch (error) {
			console.warn("Firestore stand-in: seed.json not loaded", error);
			seeding.delete(mark);
		}
	})());
	return seeding.get(mark);
}

async function update(docRef, change) {
	await seeded(docRef.db);
	const docs = load(docRef.db, docRef.collection);
	change(docs);
	save(docRef.db, docRef.collection, docs);
}

export async function getDocs(collectionRef) {
	await seeded(collectionRef.db);
	const docs = Object.entries(load(collectionRef.db, collectionRef.id)).sort(([a], [b]) => (a < b ? -1 : 1));
	return { docs: docs.map(([id, data]) => snapshot(id, data)) };
}

export async function getDoc(docRef) {
	await seeded(docRef.db);
	return snapshot(docRef.id, load(docRef.db, docRef.collection)[docRef.id]);
}

export const setDoc = (docRef, data) => update(docRef, docs => { docs[docRef.id] = JSON.parse(JSON.stringify(data)); });
export const deleteDoc = docRef => update(docRef, docs => { delete docs[docRef.id]; });
