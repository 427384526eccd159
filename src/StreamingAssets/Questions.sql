-- Quiz data: two themes (names of QuestionManager.Themes) with their questions, ordered by cost.
CREATE TABLE QuestionStruct (Theme TEXT, Cost INTEGER, Question TEXT, Answer TEXT, IsShowed INTEGER);
INSERT INTO QuestionStruct VALUES ('Warcraft', 100, 'How many players make a party?', 'Five', 0);
INSERT INTO QuestionStruct VALUES ('Warcraft', 200, 'What does a peon gather first?', 'Gold', 0);
INSERT INTO QuestionStruct VALUES ('Skyrim', 100, 'What do you shout to push enemies away?', 'Unrelenting Force', 0);
INSERT INTO QuestionStruct VALUES ('Skyrim', 200, 'Which race is born of dragons?', 'None: the Dragonborn is chosen', 0);
