CREATE TABLE Client (
    CodeClient integer PRIMARY KEY,
    Nom char(10),
    CodePostal text,
    Adresse text
);
