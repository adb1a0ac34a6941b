// Tipi del gioco salvati negli asset degli ingredienti: l'ordine dei valori è quello degli asset.

public enum Stagione { Primavera, Estate, Autunno, Inverno }

public enum TipoConservazione { Scaffale, Frigorifero }

// Un gruppo di spazi dell'orto per tipo di pianta
public enum TipoPianta { Pianta, Arbusto, Albero }

// I quattro filtri della finestra dei semi
public enum FiltroOrto { Frutta, Verdura, Legumi, Ortaggi }

public enum CategoriaAlimento { FruttaVerdura, Cereali, ProteineAnimali, ProteineVegetali, Latticini, GrassiCondimenti, ZuccheriDolciumi, Ultraprocessati }

public enum TipoPasto { Colazione, Pranzo, Cena, Merenda, Spuntino }

// Suoni della libreria dell'AudioManager per i pulsanti
public enum SoundType { Click, Errore, Successo, PopUp, AggiungiLista, Custom }
